/*
 * Turns the main camera toward zero rotation while sliding it along negative x. Once all three
 * Euler angles are within 0.1 degree of zero, it opens an OrbotSkins screen and passes on the
 * previous screen and rotation it was given.
 */
using UnityEngine;

namespace Menu.Screens
{
	internal class TransitionToOrbots: ScreenBase 
	{
		private readonly ScreenBase previous;
		private readonly Vector3 originRotation;

		public TransitionToOrbots(ScreenBase previous, Vector3 originRotation): base(previous.menu)
		{
			this.previous = previous;
			this.originRotation = originRotation;
		}

		public override void Update()
		{
			base.Update();
			Transform cameraTransform = Camera.main.transform;


			if ((Mathf.Abs(cameraTransform.eulerAngles.x) > 0.1f) || (Mathf.Abs(cameraTransform.eulerAngles.y) > 0.1f) || (Mathf.Abs(cameraTransform.eulerAngles.z) > 0.1f))
			{
				cameraTransform.eulerAngles -= new Vector3(Mathf.Min(cameraTransform.eulerAngles.x, Time.deltaTime * 150), 
				                                           -Mathf.Min(360 - cameraTransform.eulerAngles.y, Time.deltaTime * 150, cameraTransform.eulerAngles.y), 
				                                           Mathf.Min(cameraTransform.eulerAngles.z, Time.deltaTime * 150));
				cameraTransform.position += new Vector3(-Time.deltaTime * 45, 0, 0);
			}
			else
			{
				menu.screen = new OrbotSkins(this.previous, this.originRotation);
			}
		}
	}
}
