/*
 * Typed action base: the object overload of Compare casts its argument to T and calls the typed
 * overload, and T is reported as the accepted and parameter type.
 */
using System;

namespace UnityTest
{
	[Serializable]
	public abstract class ActionBaseGeneric<T>:ActionBase
	{
		protected abstract bool Compare(T objVal);

		protected override bool Compare(object objVal)
		{
			return Compare((T)objVal);
		}

		public override Type[] GetAccepatbleTypesForA()
		{
			return new Type[] { typeof(T) };
		}

		public override Type GetParameterType()
		{
			return typeof(T);
		}

        protected override bool UseCache{ get { return true; } }
	}
}
