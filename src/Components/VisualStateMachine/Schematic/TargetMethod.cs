/*
 * Records a method by assembly short name, type-qualified method name and static flag, so it can
 * later be compared against MethodInfo values. sceneTarget is stored but plays no part in
 * matching.
 */
using System.Reflection;

namespace NORLAFEN.Components.VisualStateMachine.Schematic {
	public class TargetMethod {
		#region FIELDS
		public string assembly;
		public string name;
		public bool isStatic;
		public string sceneTarget;
		#endregion

		#region CONSTRUCTION
		public TargetMethod() { }

		public TargetMethod(MethodInfo method) {
			this.isStatic = method.IsStatic;
			// The name uses the reflected type: method Foo on My.Game.Player gives
			// "My.Game.Player.Foo". Parameters are not included, so overloads produce the same
			// name.
			this.name = method.ReflectedType.FullName + "." + method.Name;
			this.assembly = method.DeclaringType.Assembly.GetName().Name;
			this.sceneTarget = null;
		}
		#endregion

		#region PUBLIC
		/// <summary>
		/// Builds a TargetMethod from the given method and compares name, static flag and assembly.
		/// Overloads of the same method therefore all match.
		/// </summary>
		public bool Matches(MethodInfo method) {
			var otherTarget = new TargetMethod(method);
			return this.name == otherTarget.name && this.isStatic == otherTarget.isStatic && this.assembly == otherTarget.assembly;
		}
		#endregion

		#region UTILITIES
		public static string GetMethodName(MethodInfo method) {
			return method.ReflectedType.FullName + "." + method.Name;
		}
		#endregion
	}
}
