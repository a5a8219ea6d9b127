/*
 * Read-only view of an asynchronous result that callers poll until isDone.
 */
using UnityEngine;

public abstract class IKPTask<T> {
	public abstract string error { get; }
	public abstract bool isDone { get; }
	public abstract T result { get; }
}
