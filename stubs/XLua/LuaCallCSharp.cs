// Stand-in for xLua's code-generation attribute: it marks what Lua may call; nothing is generated here.
using System;

namespace XLua
{
	public enum GenFlag { No }

	[AttributeUsage(AttributeTargets.All)]
	public class LuaCallCSharpAttribute : Attribute
	{
		public LuaCallCSharpAttribute(GenFlag flag) { }
	}
}
