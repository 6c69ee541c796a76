/*
 * Spins the ball each frame while rotate is set and tells BallGameController when it enters a
 * BallTarget trigger during flight, but not while it returns.
 */
using UnityEngine;

public class Ball : MonoBehaviour {
	
	void Start ()
	{

	}
	
	private float rotationX = 4;
	private float rotationY = 3;
	private float rotationZ = 1;
	public bool rotate = false;
	
	private void Update()
	{
		if(rotate)
		{
			Rotate();
		}
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if(other.tag == "BallTarget" && !BallGameController.inst.ballReturn && BallGameController.inst.ballFly)
		{
			BallGameController.inst.BalInTarget();
		}
	}

	private void Rotate()
	{
		transform.Rotate(new Vector3(rotationY, rotationX, rotationZ));
	}
	
	public void RevertRotate()
	{
		// Each axis gets a whole number of degrees per frame, from -7 to 7.
		rotationX = Mathf.Round(UnityEngine.Random.Range(-7f, 7f));
		rotationY = Mathf.Round(UnityEngine.Random.Range(-7f, 7f));
		rotationZ = Mathf.Round(UnityEngine.Random.Range(-7f, 7f));
	}
}
