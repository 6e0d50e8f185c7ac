/*
 * Drives a car's collision and boost feedback: side sparks, the boost particle, the Stops object,
 * broken-glass overlays and a blinking car body, most paired with camera shake. UnderCrashEffects
 * works as a lock. The crash coroutines set it, and while it is set, further crash effects are
 * ignored and side sparks cannot start. InCollisionStep1 and InCollisionStep2 mark crash phases
 * that ControllerCar reads every physics step to pin or re-centre the visible mesh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarVisualEffects : MonoBehaviour {
	public ParticleSystem LeftSideSparks;
	public ParticleSystem RightSideSparks;
	public CameraCantroller currentCamera;
	public ParticleSystem BoostEffect;
	public GameObject Stops;
	public GameObject VisualCarParts;
	[HideInInspector]
	public CanvasGroup BrokenGlass;
	[HideInInspector]
	public CanvasGroup BrokenGlassLight;
	[HideInInspector]
	public bool UnderCrashEffects;
	[HideInInspector]
	public bool InCollisionStep1;
	[HideInInspector]
	public bool InCollisionStep2;
	public void ShowTouchEffect(CarSide side, bool status)
	{
		// Starting sparks is blocked during crash effects, but stopping them is still allowed.
		if(UnderCrashEffects&&status)return;
		
		ParticleSystem current= LeftSideSparks;
		if(side==CarSide.Right)
			current= RightSideSparks;
		if(current==null)
			return;

		// Play and Stop fire only when the state changes, so the shake is not retriggered every
		// frame while the state stays the same.
		if(status&&!current.isPlaying)
		{
			current.Play();
			currentCamera.ShakeCamera(true);
		}
		if(!status&&current.isPlaying)
		{
			current.Stop();
			currentCamera.ShakeCamera(false);
		}
	}

	public void ShowBoostParticle(bool status)
	{
		if(status&&!BoostEffect.isPlaying)
		{
			BoostEffect.Play();
			currentCamera.ShakeCamera(status);
		}
		else if(!status&&BoostEffect.isPlaying)
		{
			BoostEffect.Stop();
			currentCamera.ShakeCamera(status);
		}
	}
	
	public void ShowStops(bool Status)
	{
		if(Stops.activeSelf!=Status)
		Stops.SetActive(Status);
	}

	public void InBotColision(bool FinalGlass)
	{
		if(!UnderCrashEffects)
		{
			StartCoroutine(CarEffect(FinalGlass));
			currentCamera.OneShotShakeCamera();
		}
	}

	public void InCarBotColision(bool FinalGlass)
	{
		if(!UnderCrashEffects)
		{
			StartCoroutine(InCarEffect(FinalGlass));
			currentCamera.OneShotShakeCamera();
		}
	}

	public void TouchBot()
	{
		currentCamera.OneShotShakeCamera();
	}

	/// <summary>
	/// The cockpit-view crash shows only the glass overlay, then keeps the lock for 2 more seconds.
	/// </summary>
	private IEnumerator InCarEffect(bool Final)
	{
		UnderCrashEffects=true;

		if(Final)
		{
			yield return StartCoroutine(ShowGlass(BrokenGlass));
		}
		else
		{
			yield return StartCoroutine(ShowGlass(BrokenGlassLight));
		}
		yield return new WaitForSeconds(2f);
		
		UnderCrashEffects=false;
	}
	
	/// <summary>
	/// A final crash hides the car parts and returns with UnderCrashEffects and InCollisionStep1
	/// still set; ControllerCar.ResetCarAfterCrash clears them. A light crash fades the glass,
	/// hides the body, then blinks it four times at 0.1 s off and 0.1 s on (0.8 s), and releases
	/// the lock.
	/// </summary>
	private IEnumerator CarEffect(bool Final)
	{
		UnderCrashEffects=true;
		
		InCollisionStep1=true;
		InCollisionStep2=false;
		yield return new WaitForSeconds(0.1f);
		if(Final)
		{
			VisualCarParts.SetActive(false);
			yield return StartCoroutine(ShowGlass(BrokenGlass));
		}
		else
		{
			yield return StartCoroutine(ShowGlass(BrokenGlassLight));
			yield return new WaitForSeconds(0.1f);
			VisualCarParts.SetActive(false);
			yield return new WaitForSeconds(0.3f);

			InCollisionStep2=true;
			InCollisionStep1=false;
			int count=0;
			while(count<4)
			{
				VisualCarParts.SetActive(false);
				yield return new WaitForSeconds(0.1f);
				VisualCarParts.SetActive(true);
				yield return new WaitForSeconds(0.1f);
				count++;
			}
			InCollisionStep2=false;
			yield return new WaitForSeconds(0.1f);
			
			UnderCrashEffects=false;
		}
	}
	
	private IEnumerator ShowGlass(CanvasGroup glass)
	{		
		glass.gameObject.SetActive(true);
		glass.alpha=1f;
		yield return new WaitForSeconds(0.1f);
		// Alpha falls by 2 per second, so after the 0.1 s hold the fade takes about 0.5 s.
		while(glass.alpha>0)
		{
			glass.alpha-=Time.deltaTime*2f ;
			yield return null;
		}
		glass.gameObject.SetActive(false);
	}
	
}
