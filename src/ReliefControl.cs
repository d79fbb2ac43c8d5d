/*
 * Drives a rigidbody bump under the pointer: pressing raises it, releasing lowers it, fast
 * sideways motion flattens it, and it rolls along its motion. Initialize must run first.
 * UpdateInGame sets the click timer each frame, and FixedUpdateInGame uses it.
 */
using UnityEngine;

public class ReliefControl : MonoBehaviour
{
	public Camera _cam;
	public Rigidbody _relevo;
	public LayerMask _planeMask;
	public Transform _helperToRotate;
	public Rigidbody[] _bola;
	public float _power;
	public float _alturaMinima;
	public float _alturaMaxima;
	public float _alturaAtual;
	private Vector3 _lastPos;
	public Renderer _groundShader;

	public Animator _camAnim;

	private float _timerClick;


	public void Initialize ()
	{
		Application.targetFrameRate = 30;
		_lastPos = Vector3.zero;
		_alturaAtual = _alturaMinima;
		_camAnim = _cam.GetComponent<Animator> ();
	}

	/// <summary>
	/// Returns true only when every ball has a vertical velocity of zero or less and sits below y
	/// 8.5. An empty array also returns true.
	/// </summary>
	public bool CheckIfAllBallsAreGrounded()
	{
		int countDown = 0;
		int countUp = 0;
		for (int i = 0; i < _bola.Length; i++)
		{
			if (_bola [i].velocity.y <= 0)
			{
				countDown++;
			}
			if (_bola [i].transform.position.y < 8.5f)
			{
				countUp++;
			}
		}
		if (countDown >= _bola.Length && countUp >= _bola.Length)
		{
			return true;
		}
		return false;
	}

	public void UpdateInGame()
	{
		//Shake
		if (Input.GetMouseButtonDown (0))
		{
			AudioManager.PLAY(transform, "Quake", 0.4f);
			_camAnim.Play ("Shake");
		}


		if (Input.GetMouseButton (0))
		{
			// Holding the button keeps the timer at 0.2, so the raise continues for 0.2 seconds
			// after release.
			_timerClick = 0.2f;
		}
		_timerClick -= Time.deltaTime;
	}

	public void FixedUpdateInGame()
	{

		//clicking
		Ray ray = _cam.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y));
		RaycastHit hitInfo;
		if (Physics.Raycast (ray, out hitInfo, 500f, _planeMask) && _timerClick > 0)
		{
			// With a fixed step of 0.02 and _power 5, the height rises 0.1 per step; otherwise it
			// falls by 0.2 per step.
			_alturaAtual += Time.fixedDeltaTime * _power;
		}
		else
		{
			_alturaAtual -= Time.fixedDeltaTime * 10f;
		}
		_alturaAtual = Mathf.Clamp (_alturaAtual, _alturaMinima, _alturaMaxima);


		//normal update
		//vector3 da altura
		Vector3 nextPosition = hitInfo.point;
		nextPosition.y = _alturaAtual;
		// Giving _lastPos the same height makes the distances below measure only horizontal
		// movement.
		_lastPos.y = nextPosition.y;

		nextPosition.x = hitInfo.point.x;
		nextPosition.z = hitInfo.point.z;

		// Skipped on the first step, when _lastPos is still the zero vector that Initialize set.
		if (Vector3.Distance (nextPosition, _lastPos) > 0 && _lastPos != Vector3.zero)
		{
			_alturaAtual -= Vector3.Distance (nextPosition, _lastPos) * Time.fixedDeltaTime * 4f;
			_alturaAtual = Mathf.Clamp (_alturaAtual, _alturaMinima, _alturaMaxima);
			nextPosition.y = _alturaAtual;
			_lastPos.y = nextPosition.y;
		}

		if (_timerClick > 0 && _alturaAtual > _alturaMinima + 0.3f)
		{
			// At a fixed step of 0.02 this moves 24 percent of the way toward the target.
			nextPosition = Vector3.Lerp (_lastPos, nextPosition, Time.fixedDeltaTime * 12f);
		}

		_relevo.transform.position = nextPosition;
		_groundShader.material.SetVector ("_Center", new Vector4 (nextPosition.x, nextPosition.y - 2.5f, nextPosition.z, 0));
		Vector3 movementDirection = nextPosition - _lastPos;

		if (movementDirection != Vector3.zero)
		{
			_helperToRotate.rotation = Quaternion.LookRotation (movementDirection, Vector3.up);
		}

		// Rolls by distance times -360 degrees per second; a 0.5 move at a step of 0.02 turns it
		// -3.6 degrees.
		_relevo.transform.RotateAround(nextPosition, _helperToRotate.right, Vector3.Distance(nextPosition, _lastPos) * -360 * Time.fixedDeltaTime);

		_lastPos = nextPosition;

	}
}
