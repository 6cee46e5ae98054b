// Stand-in for the Boo runtime (UnityScript's library, not served): the callable interface and the runtime helpers the compiled scripts call.
namespace Boo.Lang
{
	public interface ICallable
	{
		object Call(object[] args);
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string a, string b) { return a + b; }
		public static string op_Addition(object a, string b) { return a + b; }
		public static string op_Addition(string a, object b) { return a + b; }

		public static bool EqualityOperator(object a, object b) { return Equals(a, b); }
	}
}
