/*
 * Turns controller types and action methods into the names stored on menu items.
 */
using System;
using System.Reflection;

namespace Norrorix.SmartClient.MVC
{
	/// <summary>
	/// Name resolver for Routing. Resolves the controller name and method name 
	/// </summary>
	public sealed class NameResolver
	{
		private const string ControllerSuffix = "controller";

		private NameResolver()
		{
		}

		public static string GetControllerName(Type type)
		{
			string controllerName = type.Name;

			// The suffix check ignores case, so HomeController and Homecontroller both become
			// Home, and a type named just Controller yields an empty string.
			if (controllerName.EndsWith(ControllerSuffix, StringComparison.OrdinalIgnoreCase))
			{
				controllerName = controllerName.Substring(0, controllerName.Length - ControllerSuffix.Length);
			}
			return controllerName;
		}

		public static string GetMethodName(MemberInfo memberInfo)
		{
			return memberInfo.Name;
		}
	}
}
