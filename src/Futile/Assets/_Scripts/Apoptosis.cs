/*
 * Destroys its own GameObject once more than lifeTime seconds have passed since Start.
 */
using UnityEngine;
public class Apoptosis : MonoBehaviour {
	public float lifeTime=3.0f;
	private float birthTime;

	void Start () {
		birthTime=Time.time;
	}

	void Update(){
		if(Time.time-birthTime>lifeTime){
			Destroy(gameObject);
		}
	}
}
