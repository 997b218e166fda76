/*
 * Builds an array with every element set to the same value.
 */
using UnityEngine;

namespace SVGImporter.Utils{
	public class SVGArrayUtils
	{
		public static T[] CreatePreinitializedArray<T>(T value,int length)
		{
			T[] arr = new T[length];
			for(int i = 0;i<length;i++)
			{
				arr[i] = value;
			}
			return arr;
		}
	}
}
