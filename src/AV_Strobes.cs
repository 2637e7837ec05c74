/*
 * Three lights each jump back to the intensity they had at Start when their On method is called,
 * then fade linearly by their drop rate per second. Example: a start level of 4 with a drop of 8
 * fades out in 0.5 s.
 */
using UnityEngine;
using UnityEngine.Events;

public class AV_Strobes : MonoBehaviour {

	public Light Kick;
	public Light Snare;
	public Light HiHat;
	float kickLvl;
	float snareLvl;
	float hihatLvl;

	public float kickDrop = 1f;
	public float snareDrop = 1f;
	public float hihatDrop = 1f;


	
	void Start () {
		kickLvl = Kick.intensity;
		snareLvl = Snare.intensity;
		hihatLvl = HiHat.intensity;
	}

	public void OnKick(){
		Kick.intensity = kickLvl;
	}
	
	public void OnSnare(){
		Snare.intensity = snareLvl;
	}
	public void OnHiHat(){
		HiHat.intensity = hihatLvl;
	}
	
	void Update () {
		//kick
		if(Kick.intensity > 0f){
			Kick.intensity -= kickDrop * Time.deltaTime;
		}else{
			// The subtraction can overshoot below zero; the next frame lands here and pins the
			// light to 0.
			Kick.intensity = 0f;
		}
		//snare
		if(Snare.intensity > 0f){
			Snare.intensity -= snareDrop * Time.deltaTime;
		}else{
			Snare.intensity = 0f;
		}
		//Hi-Hat
		if(HiHat.intensity > 0f){
			HiHat.intensity -= hihatDrop * Time.deltaTime;
		}else{
			HiHat.intensity = 0f;
		}
		
	}
}
