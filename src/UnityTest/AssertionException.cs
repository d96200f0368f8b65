/*
 * Exception whose message is the failing assertion's action failure message.
 */
using System;

namespace UnityTest
{
	public class AssertionException:Exception
	{
		public AssertionException(AssertionComponent assertion):base(assertion.Action.GetFailureMessage()){}
	}
}
