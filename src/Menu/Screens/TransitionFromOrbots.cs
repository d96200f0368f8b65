/*
 * Turns the main camera back to a stored rotation, then hands control to a stored screen. Each
 * Update moves every axis by at most 150 degrees per second and slides the camera along negative
 * x. Once all three Euler angles lie within 0.1 degree of originRotation, it sets menu.screen to
 * target.
 */
using UnityEngine;

namespace Menu.Screens
{
	internal class TransitionFromOrbots: ScreenBase 
	{
		private readonly Vector3 originRotation;

		private readonly ScreenBase target;

		public TransitionFromOrbots(Vector3 originRotation, ScreenBase target): base(target.menu)
		{
			this.originRotation = originRotation;
			this.target = target;
		}

		public override void Update()
		{
			base.Update();
			Transform cameraTransform = Camera.main.transform;

			if ((Mathf.Abs(cameraTransform.eulerAngles.x - this.originRotation.x) > 0.1f) ||
			    (Mathf.Abs(cameraTransform.eulerAngles.y - this.originRotation.y) > 0.1f) ||
			    (Mathf.Abs(cameraTransform.eulerAngles.z - this.originRotation.z) > 0.1f))
			{
				cameraTransform.eulerAngles += new Vector3(Mathf.Min(this.originRotation.x - cameraTransform.eulerAngles.x, Time.deltaTime * 150),
				                                           -Mathf.Min(Mathf.Abs(cameraTransform.eulerAngles.y - this.originRotation.y), Time.deltaTime * 150),
				                                           Mathf.Min(this.originRotation.z - cameraTransform.eulerAngles.z, Time.deltaTime * 150));
				cameraTransform.position += new Vector3(-Time.deltaTime * 15, 0, 0);
			}
			else
			{
				menu.screen = this.target;
			}
		}
	}
}
