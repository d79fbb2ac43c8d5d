/*
 * Shows particles while the ball moves fast, makes it bob on the water once it sinks below the
 * surface, and plays a bounce sound. After it hits a "jumper", it steers the ball's horizontal
 * velocity toward the shared target that lies most nearly in the direction away from that jumper.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ball : MonoBehaviour {

	public Rigidbody _rigidBody;
	public ParticleSystem _particles;

	public static List<Transform> _redesReference;

	private Vector3 _jumper;

	public float _ajuda;

	public Transform _water;

	void Update () {

		if (_particles != null)
		{
			ParticleSystem.EmissionModule e = _particles.emission;

			// Particles are emitted only above 2 units per second.
			if (_rigidBody.velocity.magnitude > 2f)
			{
				e.enabled = true;			
			}else{
				e.enabled = false;
			}

			
		}
	}

	void FixedUpdate()
	{
		if(_water != null)
		{
			// Nothing here clears isKinematic, so once below the water the ball stays floating.
			if (transform.position.y < _water.position.y)
				_rigidBody.isKinematic = true;

			if (_rigidBody.isKinematic)
			{
				Vector3 pos = transform.position;
				// This gives a bob between 0.25 below and 0.05 above the water level.
				pos.y = _water.position.y + Mathf.Sin(Time.time*4f) * .15f - .1f;
				transform.position = pos;
			}
		}
	}

	void SetDir()
	{

		if(_redesReference == null)
			return;

		Vector3 jump = _jumper;

		Vector3 dir = transform.position - jump;
		dir.y = 0;		
		dir.Normalize();	
		
		// Starting at -1 ensures a target with any better alignment replaces index 0.
		float maior = -1;
		int melhor = 0;
		
		for(int i=0; i<_redesReference.Count; i++)
		{	
			Vector3 dirRede = _redesReference[i].position - transform.position;
			dirRede.y = 0;
			dirRede.Normalize();	
			
			float calc = Vector3.Dot(dir, dirRede);
			
			if (calc > maior)
			{
				maior = calc;
				melhor = i;
			}
		}


		
		Vector3 newDir = _redesReference[melhor].position - transform.position;
		newDir.y = 0;

		

		Vector3 currentVel = _rigidBody.velocity;
		currentVel.y = 0;

		// A _ajuda of 0 keeps the current heading, pushed by the target's distance; a value of 1
		// adds the full offset toward the target.
		_rigidBody.velocity += currentVel.normalized * newDir.magnitude * (1 - _ajuda);
		
		_rigidBody.velocity += (newDir) * _ajuda;

	}

	void OnCollisionEnter(Collision collision){
		
		if (collision.transform.tag != "rede")
			AudioManager.PLAY(transform, "Bola", Mathf.Clamp(collision.relativeVelocity.magnitude * .015f, 0, .3f ));

		if (collision.transform.tag == "jumper")
		{
			_jumper = collision.transform.position;
			// The jumper position is stored now because SetDir runs 0.1 seconds later.
			Invoke("SetDir", .1f);
		}

	}

}
