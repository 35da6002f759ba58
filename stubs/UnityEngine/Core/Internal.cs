// Stand-in for the UnityEngine.Internal namespace (Trebuchet.cs has `using UnityEngine.Internal;` and uses nothing from it).
using System;

namespace UnityEngine.Internal
{
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
	public sealed class ExcludeFromDocsAttribute : Attribute { }
}
