// Stand-in for the Boo runtime (UnityScript's library, not served): the callable interface the compiled scripts use.
namespace Boo.Lang
{
	public interface ICallable
	{
		object Call(object[] args);
	}
}
