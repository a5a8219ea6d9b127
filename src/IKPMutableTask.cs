/// <summary>
/// Writable task that request coroutines fill in: the setters store the error, done flag and
/// result, which the inherited read-only properties return to callers polling it.
/// </summary>
public class IKPMutableTask<T> : IKPTask<T>
{
	public void SetError (string error)
	{
		_error = error;
	}

	public void SetIsDone (bool isDone)
	{
		_isDone = isDone;
	}

	public void SetResult (T result)
	{
		_result = result;
	}

	public override string error {
		get {
			return _error;
		}
	}

	public override bool isDone {
		get {
			return _isDone;
		}
	}

	public override T result {
		get {
			return _result;
		}
	}

	private bool _isDone;
	private string _error;
	private T _result;
}
