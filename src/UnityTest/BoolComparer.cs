/*
 * Comparer that succeeds when the two bool values are equal.
 */
using UnityEngine;

namespace UnityTest
{
	[System.Serializable()]
	public class BoolComparer : ComparerBaseGeneric<bool>
	{
		protected override bool Compare(bool a, bool b)
		{
			return a == b;
		}
	}
}
