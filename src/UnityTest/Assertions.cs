/*
 * Runs assertion checks on AssertionComponent instances, either all found in the scene, those on
 * one object, a single one, or a given array. Every overload funnels into the array version.
 */
using System;
using UnityEngine;

namespace UnityTest
{
    /// <summary>
    /// Used to check assertions in scene
    /// </summary>
	public static class Assertions
    {
		public static void CheckAssertions()
		{
			var assertions = GameObject.FindObjectsOfType(typeof(AssertionComponent)) as AssertionComponent[];
			CheckAssertions(assertions);
		}

		public static void CheckAssertions(AssertionComponent assertion)
		{
			CheckAssertions(new[] { assertion });
		}		

		public static void CheckAssertions(GameObject gameObject)
		{
			CheckAssertions(gameObject.GetComponents<AssertionComponent>());
		}

		public static void CheckAssertions(AssertionComponent[] assertions)
		{
            //Assertions are only checked in debug builds
            if (!Debug.isDebugBuild)
                return;

			foreach (var assertion in assertions)
			{
				// Counted before comparing, so checksPerformed includes failed checks too.
				assertion.checksPerformed++;
                bool successful = assertion.Action.Compare();
				if(!successful)
				{
                    // This method sets hasFailed but never clears it, so one failure stays
                    // recorded after later checks pass.
                    assertion.hasFailed = true;
					assertion.Action.Fail(assertion);
				}
			}
		}
	}
}
