using UnityEngine;

public class GameBoardManager : MonoBehaviour {

	public GameBoardManager()
	{
	}

	/// <summary>
	/// Empty hook; subclasses override it to react to the three sliced block types.
	/// </summary>
	public virtual void BlocksWereSliced(int b1type, int b2type, int b3type)
	{
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
