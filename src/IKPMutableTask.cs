public class IKPMutableTask<T> : IKPTask<T>
{
	public void SetError (string error)
	{
		_error = error;
	}

	public void SetIsDown (bool isDown)
	{
		_isDown = isDown;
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

	public override bool isDown {
		get {
			return _isDown;
		}
	}

	public override T result {
		get {
			return _result;
		}
	}

	private bool _isDown;
	private string _error;
	private T _result;
}
