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
