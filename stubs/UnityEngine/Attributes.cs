// Stand-in for Unity's inspector and component attributes, and the small enums the scripts read.
using System;

namespace UnityEngine
{
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	public class HideInInspector : Attribute { }
	public class SerializeField : Attribute { }
	public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	/// <summary>
	/// Only records the type, where Unity adds the required component when the script is added to a
	/// GameObject.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public Type type; public RequireComponent(Type type) { this.type = type; } }
	public class ExecuteInEditMode : Attribute { }

	public enum SystemLanguage { English, Chinese, ChineseSimplified, ChineseTraditional, French, German, Japanese, Russian, Spanish }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	[Flags] public enum DepthTextureMode { None = 0, Depth = 1 }
}
