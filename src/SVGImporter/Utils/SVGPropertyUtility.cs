/*
 * Set-if-changed helpers: each assigns only when the new value differs and returns whether it did.
 */
using UnityEngine;

namespace SVGImporter.Utils
{
	public static class SVGPropertyUtility
	{
		public static bool SetColor(ref Color currentValue, Color newValue)
		{
			// Channels are compared exactly, so any tiny difference counts as a change.
			if(currentValue.r == newValue.r &&currentValue.g == newValue.g && currentValue.b == newValue.b && currentValue.a == newValue.a)
				return false;
			
			currentValue = newValue;
			return true;
		}
		
		public static bool SetStruct<T>(ref T currentValue, T newValue) where T : struct
		{
			if (currentValue.Equals(newValue))
				return false;
			
			currentValue = newValue;
			return true;
		}
		
		public static bool SetClass<T>(ref T currentValue, T newValue) where T : class
		{
			// Two nulls count as equal; a null current value with a non-null new one is assigned.
			if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue)))
				return false;
			
			currentValue = newValue;
			return true;
		}
		
	}
}
