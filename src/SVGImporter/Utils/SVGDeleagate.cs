/*
 * Checks whether a specific handler is already in a delegate's invocation list, for plain and
 * one-argument actions; a null source or handler yields false.
 */
using System;
using UnityEngine;
using SVGImporter;

namespace SVGImporter.Utils {
	public static class SVGDeleagate {

		public static bool IsRegistered(Delegate source,Action compare)
		{
			if(source == null || compare == null)return false;
			Delegate[] list = source.GetInvocationList();
			if(list == null  || list.Length<=0)return false;
			for(int i = 0;i<list.Length;i++)
			{
				// Delegate equality matches both target object and method, so the same method
				// bound to another instance does not count.
				if(list[i].Equals(compare)){
					return true;
				}
			}
			return false;
		}
		
		public static bool IsRegistered<T>(Delegate source,Action<T> compare)
		{
			if(source == null || compare == null)return false;
			Delegate[] list = source.GetInvocationList();
			if(list == null  || list.Length<=0)return false;
			for(int i = 0;i<list.Length;i++)
			{
				if(list[i].Equals(compare)){
					return true;
				}
			}
			return false;
		}

	}
}
