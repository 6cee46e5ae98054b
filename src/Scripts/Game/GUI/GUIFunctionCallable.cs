/*
 * Wraps a parameterless or one-argument Action as a Boo ICallable; Call runs it and always returns
 * null.
 */
using System;


public class GUIFunctionCallable : Boo.Lang.ICallable {
	private readonly Action function;

	public GUIFunctionCallable(Action function){
		this.function = function;
	}

	public object Call(object[] args){
		this.function();
		return null;
	}
}

public class GUIFunctionCallable<T> : Boo.Lang.ICallable {
	private readonly Action<T> function;

	public GUIFunctionCallable(Action<T> function){
		this.function = function;
	}

	public object Call(object[] args){
		// Only args[0] is used, cast to T.
		this.function((T)args[0]);
		return null;
	}
}
