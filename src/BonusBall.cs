/*
 * When DisableBall is called, plays the detached particle object where the ball was, hides the
 * ball and moves it back to its start.
 */
using UnityEngine;

public class BonusBall : MonoBehaviour {

	public GameObject _particles;
	private Vector3 _startPos;

	void Start () {

	_particles.transform.parent = null;
	_startPos = transform.position;
	}


	public void DisableBall()
	{
		_particles.transform.position = transform.position;
		_particles.SetActive(true);

		gameObject.SetActive(false);

		transform.position = _startPos;

	}


}
