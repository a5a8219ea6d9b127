// Stand-in for the app store's billing plug-in: there is no store here, so nothing is bought.
// At Start it tells its listener SetBought(false); only a test's own call changes that answer.
using UnityEngine;

public class StoreBilling : MonoBehaviour
{
	public GameObject listener;
	bool bought;

	/// <summary>For tests only: the answer the store gives at Start.</summary>
	public void TestSetBought(bool value)
	{
		bought = value;
	}

	void Start()
	{
		listener.SendMessage("SetBought", bought);
	}
}
