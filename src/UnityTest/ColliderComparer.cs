/*
 * Compares two Bounds for overlap, succeeding on intersection or on no intersection depending on
 * compareType.
 */
using System;

namespace UnityTest
{
    [Serializable]
    public class ColliderComparer : ComparerBaseGeneric<UnityEngine.Bounds>
	{
        public CompareType compareType;
		protected override bool Compare(UnityEngine.Bounds a, UnityEngine.Bounds b)
		{
			switch (compareType)
			{
                case CompareType.Intersects:
					return (a.Intersects(b) == true);
                case CompareType.DoesNotIntersect:
					return (a.Intersects(b) == false);
				default:
					// Any compareType outside the two enum members throws a plain Exception.
					throw new Exception();
			}
		}

        public enum CompareType
        {
            Intersects,
            DoesNotIntersect
        }
	}
}
