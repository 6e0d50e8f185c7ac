/*
 * Runs the player car each physics step. Input moves a position along an acceleration curve, and
 * the speed is read from that curve and passed to CarMover and the bot generator. Steering and
 * tilt are written to an invisible Target transform, and the visible car eases toward it. Awake
 * reads stats from CarParametrs and builds the curves, and FixedUpdate needs _BotGenerator
 * assigned. Side-rail scrapes and bot hits cost health; at zero, CheckCrash stops the car and
 * broadcasts the crash. ResetCarAfterCrash and the continue event bring the car back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ControllerCar : Controller_Input {
	private Transform thisCar;
	
	[HideInInspector]
	public Transform Target;
	public Transform CarTransform;
	public Transform CarVisualMesh;
	public Transform SteeringWheel;
	
	[Space(20)]
	public Transform SpeedometrArrow;

	/// <summary>
	/// The speedometer needle sweeps from -140 degrees at speed 0 to 140 degrees at
	/// MaxSpeedometValue.
	/// </summary>
	private float SpeedometrStartAngle=-140;
	private float SpeedometrEndAngle=140;
	[Space(20)]
	[HideInInspector]
	public float MaxSpeed=100;
	public float MaxSpeedometValue;
	private float MaxSpeedOnBoost=100;
	private float MinSpeed=20;

	/// <summary>
	/// The curve time at which MaxSpeed is reached. Acceleration is kept between MinSpeedTimeKey
	/// and this value.
	/// </summary>
	private float AccelerationTime=5;
	private float BreakSharp=5;
	public float FallAccelerationSpeed=5;

	public AnimationCurve SpeedAcceleration;
	
	private float CarHandling=5;

	private float VerticalSwingSpeed=3;
	private float VerticalSwingHeight=5;
	
	private float MaxJumpTime;
	[HideInInspector]
	public bool JumpStatus;
	[HideInInspector]
	public float CurrentJumpTime;
	private bool Jumped;

	[HideInInspector]
	public bool BoostStatus;
	[HideInInspector]
	public float CurrentBostTime;
	[HideInInspector]
	public bool Boosted;

	[HideInInspector]
	public CarVisualEffects Effects;
	
	private AnimationCurve BoostAcceleration;
	private float MaxBoostTime;
	/// <summary>
	/// 2 while boost is burning, otherwise 0, so acceleration along the curve runs three times
	/// faster during boost.
	/// </summary>
	private float BoostKoof;


	public Vector2 Direct;
	private CarMover Mover;
	private float VerticalStep;
	/// <summary>
	/// The curve time whose speed is MinSpeed; normal driving is clamped so it does not drop below
	/// this.
	/// </summary>
	private float MinSpeedTimeKey;
	public float CarSpeed;
	private float Acceleration;

	/// <summary>
	/// Position from 0 to 1 on BoostAcceleration, used only beyond the top of the normal curve.
	/// </summary>
	private float BoostAccel;

	public float CarHealth;
	[HideInInspector]
	public bool isActive;

	private float TouchDelta;
	
	private bool TouchInBot;

	/// <summary>
	/// World position where the visible mesh is pinned during a crash.
	/// </summary>
	private Vector3 StopPosition;

	[HideInInspector]
	public bool CameraInCar;
	public AnimationCurve JMP;
	[HideInInspector]
	public float jumpTimer;
	/// <summary>
	/// Height from the JMP curve; while it is non-zero it replaces the idle bobbing.
	/// </summary>
	private float JumpH;
	private bool TimerEnded;
	private bool PrepareToResetCar;
	[HideInInspector]
	public Car_Sound Car_Sound;
	public float CurrentCarHealth;

	[HideInInspector]
	public BotGenerator _BotGenerator;

	void Awake()
	{
		// This method hides Controller_Input.Awake, so the base must be called here to allocate
		// the pedal slots that SetPedals writes to.
		base.Awake();
		CarParametrs carParameters=GetComponent<CarParametrs>();
		carParameters.ReadParametrs();
		Effects=GetComponent<CarVisualEffects>();
		Car_Sound=GetComponent<Car_Sound>();
		Effects.ShowStops(false);
		
		MaxSpeed=carParameters.CarSpeed;
		MaxSpeedOnBoost=MaxSpeed*1.1f;
		MinSpeed=50;
		MaxJumpTime=carParameters.JumpTime;
		JumpStatus=carParameters.JumpStatus;
		BoostStatus=carParameters.BoostStatus;
		MaxBoostTime=carParameters.BoostTime;
		AccelerationTime=carParameters.CarAcceleration;
		BreakSharp=carParameters.CarBreak;
		

		CarHandling=carParameters.CarHandling;
		CarHealth=carParameters.CarHealth;

		thisCar=transform;
		Mover=new CarMover(thisCar,0,false,false);

		Target=new GameObject().transform;
		Target.name="TargetCar";
		Target.position=CarTransform.position;
		Target.SetParent(CarTransform.parent);

		Keyframe[] cur=new Keyframe[3];
		cur[0]=new Keyframe(0f,0f);
		// Example: MaxSpeed 200, MinSpeed 50 and AccelerationTime 4 give minSpeedKey 0.25 and
		// MinSpeedTimeKey 1, so the keys are (0,0), (1,50) and (4,200).
		float minSpeedKey=MinSpeed/MaxSpeed;
		MinSpeedTimeKey=minSpeedKey*AccelerationTime;

		cur[1]=new Keyframe(minSpeedKey*AccelerationTime,MinSpeed);
		cur[2]=new Keyframe(AccelerationTime,MaxSpeed);
		
		SpeedAcceleration=new AnimationCurve(cur);

		// The array is reused, so the boost curve also keeps the third key (AccelerationTime,
		// MaxSpeed). BoostAccel is clamped to 0–1, so only that span is evaluated: MaxSpeed at 0
		// up to MaxSpeedOnBoost at 1.
		cur[0]=new Keyframe(0f,MaxSpeed);
		cur[1]=new Keyframe(1f,MaxSpeedOnBoost);
		BoostAcceleration=new AnimationCurve(cur);
		CarSpeed=0;
		
		CurrentJumpTime=MaxJumpTime;
		CurrentBostTime=MaxBoostTime;
		CurrentCarHealth=CarHealth;
		isActive=true;
	}

	void Start()
	{
		EventManager.Broadcast<ControllerCar>(GameEvent._PlayerCarController,this);
		// The car starts at MinSpeed instead of ramping up from zero.
		Acceleration=MinSpeedTimeKey;
		Car_Sound.Play(Car_Sound.CarSoundType._Engine,false);
		RoadMoverToCenter RM=gameObject.AddComponent<RoadMoverToCenter>();
		RM.CarControll(this);
	}
	
	
	
    
	void OnEnable()
	{
		// The base call registers the pedal event listener.
		base.OnEnable();
		EventManager
			.AddListener(GameEvent._ContinueGameAfterCrash,ContinueAfterCrash);
	}    
	void OnDisable()
	{
		base.OnDisable();
		EventManager
			.RemoveListener(GameEvent._ContinueGameAfterCrash,ContinueAfterCrash);
	}
	

	public float CarDistance { get; set; }
	/// <summary>
	/// Does nothing once the timer has ended. Otherwise it restores full health, clears the crash
	/// flags and sets PrepareToResetCar, so FixedUpdate re-centres the car and ramps Acceleration
	/// from 0 back toward MinSpeedTimeKey. isActive stays false until ContinueAfterCrash runs.
	/// </summary>
	public void ResetCarAfterCrash()
	{
		if(TimerEnded)
		return;
		
		Effects.UnderCrashEffects=false;
		Effects.InCollisionStep1=false;
		Effects.InCollisionStep2=false;
		TouchInBot=false;
		CurrentCarHealth=CarHealth;
		PrepareToResetCar=true;
		Acceleration=0;
		TimerEnded=false;
		BoostStatus=true;
		JumpStatus=true;

	}

	void ContinueAfterCrash()
	{
		isActive=true;
		PrepareToResetCar=false;
		TimerEnded=false;
	}

	public void LockPedals()
	{
		PedalInited=false;
	}

	public void UnlockPedals()
	{
		PedalInited=true;
	}

	void FixedUpdate () 
	{ 
		// During a reset the car snaps to Target with zero rotation, and the mesh eases back to
		// its local origin (instantly in the cockpit view). Each Lerp step covers deltaTime of the
		// remaining gap: from 0 toward 1 with dt 0.02, the first step gives 0.02.
		if(PrepareToResetCar)
		{
			//GOTO START
			Target.localEulerAngles=Vector3.zero;
			CarTransform.position=Target.position;
			CarTransform.rotation=Target.rotation;

			CarVisualMesh.gameObject.SetActive(true);
			if(!CameraInCar)
				CarVisualMesh.localPosition=Vector3.Lerp(CarVisualMesh.localPosition,Vector3.zero,Time.deltaTime);
				else
				CarVisualMesh.localPosition=Vector3.zero;
			Acceleration=Mathf.Lerp(Acceleration,MinSpeedTimeKey,Time.deltaTime);
			
			
			CarSpeed=SpeedAcceleration.Evaluate(Acceleration);
			Mover.Move(Direct,CarSpeed);
			_BotGenerator.MoveBotGenerator(CarSpeed);
		}
		
		if(isActive)
		{
			//BOOST CONTROLLER
			if(TimerEnded)
			{
				Boost=false;
				Jump=false;
				Axis_Y=-1;
			}
			if(Boost&&!Effects.UnderCrashEffects)
			{
				// Boost burns one second per second while it is held and no crash effect is
				// running. It refills at a tenth of that rate, so 3 s of boost takes 30 s to
				// recover.
				CurrentBostTime-=Time.fixedDeltaTime;
				if(CurrentBostTime>0)
				{
					BoostKoof=2;
					if(!Boosted)	Car_Sound.Play(Car_Sound.CarSoundType._Boost,true);
					Boosted=true;
				}
				else
				{
					CurrentBostTime=0;
					Boosted=false;
				}
			}
			else
			{
				BoostKoof=0;
				Boosted=false;
				if(CurrentBostTime<MaxBoostTime)
				{
					CurrentBostTime+=Time.fixedDeltaTime/10f;
				}
			}
			
			if(Boost)
			{
				// Holding boost counts as full throttle even without the accelerator.
				Axis_Y=1;
			}
			Effects.ShowBoostParticle(Boosted);
			Effects.ShowStops(false);
			//VERTICAL CONTROLLER // SPEED CURVE POINT
			if(Axis_Y>0)
			{
				Acceleration+=Time.fixedDeltaTime*(1f+BoostKoof);
			}
			else if(Axis_Y<0 && Acceleration>MinSpeedTimeKey)
			{
				// Braking moves back along the curve at BreakSharp per second; Stops is shown only
				// while above minimum speed.
				Acceleration-=Time.fixedDeltaTime*BreakSharp;
				Acceleration=Mathf.Clamp(Acceleration,MinSpeedTimeKey,AccelerationTime);
				Effects.ShowStops(true);
			}
			
			Acceleration=Mathf.Clamp(Acceleration,MinSpeedTimeKey,AccelerationTime);
			if(Axis_Y==0 && Acceleration>MinSpeedTimeKey)
			{
				// With no input the car coasts down at FallAccelerationSpeed/10 curve-seconds per
				// second.
				Acceleration-=Time.fixedDeltaTime*(FallAccelerationSpeed/10);
			}
			
			//CALC SPEED BY CURVE POINT
			CarSpeed=SpeedAcceleration.Evaluate(Acceleration);
			// While jump is held and jump time remains, jumpTimer rises 3 per second and JMP turns
			// it into a height. Jump time drains one second per second.
			if(Jump&&CurrentJumpTime>0)
			{
				if(jumpTimer<1)
				jumpTimer+=Time.deltaTime*3f;
				if(!Jumped)	
				{
					Jumped=true;
					Car_Sound.Play(Car_Sound.CarSoundType._Jump,true);
				}
				JumpH=JMP.Evaluate(jumpTimer);
				CurrentJumpTime-=Time.fixedDeltaTime;
			}
			else
			{
				// On release, or when jump time runs out, the timer falls 2 per second until the
				// height reaches 0, and jump time refills at a tenth of its drain rate.
				Jump=false;
				Jumped=false;
				if(jumpTimer>0)
				{
					jumpTimer-=Time.deltaTime*2f;
					JumpH=JMP.Evaluate(jumpTimer);
					if(jumpTimer<0)
					{
						jumpTimer=0;
						JumpH=0;
					}
				}
				if(CurrentJumpTime<MaxJumpTime)
				{
					CurrentJumpTime+=Time.fixedDeltaTime/10f;
				}
			}
			
			
			
			
			// The exact comparison works because the clamp above sets Acceleration to exactly
			// AccelerationTime at the top. Boost speed then climbs from MaxSpeed toward
			// MaxSpeedOnBoost, and after boost ends it falls back while still overriding the curve
			// speed.
			if(Acceleration==AccelerationTime && Boosted)
			{
				BoostAccel+=Time.fixedDeltaTime*(1+BoostKoof);
				BoostAccel=Mathf.Clamp(BoostAccel,0,1);
				CarSpeed=BoostAcceleration.Evaluate(BoostAccel);
			}
			else if(BoostAccel>0)
			{
				BoostAccel-=Time.fixedDeltaTime*(1+BoostKoof);
				BoostAccel=Mathf.Clamp(BoostAccel,0,1);
				CarSpeed=BoostAcceleration.Evaluate(BoostAccel);
			}
			

			// Phase of the idle bobbing; with height 5 the sine amplitude is 0.05 units.
			VerticalStep+=Time.fixedDeltaTime*VerticalSwingSpeed;
			Mover.Move(Direct,CarSpeed);
			_BotGenerator.MoveBotGenerator(CarSpeed);
			CarDistance=Mover.Distance;
		
			Vector3 tempTargetPos=Target.localPosition;
			//LEFT // RIGHT
			tempTargetPos.x+=TouchDelta+Axis_X*Time.fixedDeltaTime*CarHandling*2;

			// Clamps x to the road edges and applies scrape damage.
			bool isRoadSide=CheckSideCollision(ref tempTargetPos);
			//VERTICAL
			if(JumpH==0)
				tempTargetPos.y=Mathf.Sin(VerticalStep)*VerticalSwingHeight/100f;
			else
				tempTargetPos.y=JumpH;

			Target.localPosition=tempTargetPos;

			Vector3 tempVector=Vector3.zero;

			// Tilt is applied only when the car is not scraping a rail or recovering from a bot
			// side hit. Pitch is Axis_Y*7 degrees (plus 5 while jumping), yaw is Axis_X*15 and
			// roll is -Axis_X*25.
			if(!isRoadSide && !TouchInBot)
			{
				tempVector.x=Axis_Y*7;
				if(Jump)
				{
					tempVector.x+=5;
				}
				tempVector.y=Axis_X*15;
				tempVector.z=-Axis_X*25;
							
				if(CameraInCar)
				{
					Vector3 localSteeringEulers=SteeringWheel.localEulerAngles;
					localSteeringEulers.y=Mathf.LerpAngle(localSteeringEulers.y,Axis_X*60,Time.deltaTime*2.5f);
					SteeringWheel.localEulerAngles=localSteeringEulers;
				}
			}
			Target.localEulerAngles=tempVector;
			
			
			// The car eases toward Target each step, with rotation at half the position rate. In
			// crash step 1 the mesh is held at StopPosition instead.
			if(!Effects.InCollisionStep1)
			{
				CarTransform.position=Vector3.Lerp(CarTransform.position,Target.position,Time.fixedDeltaTime*CarHandling);
				CarTransform.rotation=Quaternion.Lerp(CarTransform.rotation,Target.rotation,Time.fixedDeltaTime*CarHandling/2);
			}
			else
			{
				CarVisualMesh.position=StopPosition;
			}
			if(Effects.InCollisionStep2)
			{
				CarVisualMesh.localPosition=Vector3.zero;
			}
		}
		
		if(CameraInCar)
		{
			// Example: MaxSpeedometValue 300 and speed 150 give -140 + 280*0.5 = 0 degrees.
			float angle=SpeedometrStartAngle+(SpeedometrEndAngle-SpeedometrStartAngle)*(CarSpeed/MaxSpeedometValue);
			Vector3 speedLocalEulers=SpeedometrArrow.localEulerAngles;
			speedLocalEulers.y=angle;
			SpeedometrArrow.localEulerAngles=speedLocalEulers;
		}
	}
	
	/// <summary>
	/// A hit cancels any jump by dropping Target to the ground and snapping the car there. A
	/// frontal hit (neither Left nor Right) above speed 100 sets health to 0. Any other hit costs
	/// 20, so 100 health survives four hits. Side hits push Target 2 units away, show sparks and
	/// block tilting for 0.3 s; slower frontal hits play the light crash effect.
	/// </summary>
	public void CarTouchWithBot(CarSide side)
	{
		StopPosition=CarVisualMesh.position;
		TouchDelta=0;
		if(JumpH!=0)
		{
			Vector3 tempPos=Target.localPosition;
			tempPos.y=0;
			Target.localPosition=tempPos;
			
			CarTransform.position= Target.position;
			Jump=false;
			jumpTimer=0;
			JumpH=0;
		}

		if(SoundSettings.Vibro)
		Handheld.Vibrate();

		if(CarSpeed>100&&side!=CarSide.Left&&side!=CarSide.Right)
		{
			CurrentCarHealth=0;
			if(!CameraInCar)Effects.InBotColision(true);
			else Effects.InCarBotColision(true);
		}
		else 
		{
			CurrentCarHealth-=20;
			
			Car_Sound.Play(Car_Sound.CarSoundType._TouchInBot,true);
			if(CurrentCarHealth>0)
			{
				if(side==CarSide.Left)
				{
					// A hit on the left pushes the car toward +x.
					Target.localPosition+=new Vector3(2,0,0);
					Effects.ShowTouchEffect(CarSide.Left,true);
					StartCoroutine(ShowBotSideTouchEffect());
				}
				else if(side==CarSide.Right)
				{
					Target.localPosition-=new Vector3(2,0,0);
					Effects.ShowTouchEffect(CarSide.Right,true);
					StartCoroutine(ShowBotSideTouchEffect());
				}
				else if(!CameraInCar)
				Effects.InBotColision(false);
				else Effects.InCarBotColision(false);
			}
		}
		CheckCrash();
	}
	
	/// <summary>
	/// Locks input and, unless health is already 0, marks the timer as ended so FixedUpdate keeps
	/// braking to minimum speed.
	/// </summary>
	public void OnTimerEnd()
	{		
		LockPedals();
		if(CurrentCarHealth!=0)
		TimerEnded=true;
	}

	private IEnumerator ShowBotSideTouchEffect()
	{
		TouchInBot=true;
		yield return new WaitForSeconds(0.3f);
		TouchInBot=false;
	}
	
	/// <summary>
	/// In the outside view, speed falls linearly to 0 over about one second, because the Lerp
	/// factor is elapsed time, while the car keeps moving and the mesh stays pinned. The cockpit
	/// view stops at once.
	/// </summary>
	private IEnumerator FinalMover()
	{
		if(!CameraInCar)
		{
			StopPosition=CarVisualMesh.position;
			float start=CarSpeed;
			float time=0;
			while(CarSpeed>1)
			{
				CarSpeed=Mathf.Lerp(start,0,time);
				time+=Time.deltaTime;
				Mover.Move(Direct,CarSpeed);
				_BotGenerator.MoveBotGenerator(CarSpeed);
				CarVisualMesh.position=StopPosition;
				yield return null;
			}
		}
		else
		{
			CarSpeed=0;
			Acceleration=0;
			yield return new WaitForSeconds(1);
		}
	}

	/// <summary>
	/// The road edges are line positions 0 and 3. Crossing an edge clamps x and deals damage every
	/// step; otherwise that side's sparks are stopped, unless a bot side hit is showing them.
	/// </summary>
	private bool CheckSideCollision(ref Vector3 pos)
	{
		bool isRoadSideCollison=false;
		if(pos.x<PlayerData.GetRoadLinePosition(0))
		{
			
			pos.x= PlayerData.GetRoadLinePosition(0);
			isRoadSideCollison=true;
			ReduceHealthOnSideTouch(CarSide.Left);
			Car_Sound.Play(Car_Sound.CarSoundType._Touch,true);
		}
		else if(!TouchInBot)
			Effects.ShowTouchEffect(CarSide.Left, false);

		if(pos.x>PlayerData.GetRoadLinePosition(3))
		{
			pos.x= PlayerData.GetRoadLinePosition(3);
			isRoadSideCollison=true;
			ReduceHealthOnSideTouch(CarSide.Right);
			Car_Sound.Play(Car_Sound.CarSoundType._Touch,true);
		}
		else if(!TouchInBot)
			Effects.ShowTouchEffect(CarSide.Right, false);
		
		return isRoadSideCollison;
	}

	private void ReduceHealthOnSideTouch(CarSide side)
	{
		if(!CameraInCar)
			Effects.ShowTouchEffect(side,true);
		// Each scraping step costs 1.5 curve-seconds per second of speed and 10 health per second.
		Acceleration-=Time.fixedDeltaTime*1.5f;
		CurrentCarHealth-=Time.deltaTime*10;
		if(CurrentCarHealth<=0)
		{
			if(!CameraInCar)Effects.InBotColision(true);
			else Effects.InCarBotColision(true);
		}
		CheckCrash();
	}

	private void CheckCrash()
	{
		// The isActive check makes the crash sequence run only once until the car is reactivated.
		if(CurrentCarHealth<=0 && isActive)
		{
			isActive=false;
			Car_Sound.Play(Car_Sound.CarSoundType._Crash,true);
			CurrentCarHealth=0;
			Effects.ShowTouchEffect(CarSide.Left,false);
			Effects.ShowTouchEffect(CarSide.Right,false);
			StartCoroutine(FinalMover());
			
			EventManager.Broadcast(GameEvent._CarCrashed);
			
			Effects.ShowBoostParticle(false);
			Boosted=false;
			BoostAccel=0;
			
			BoostStatus=false;
			JumpStatus=false;
		}
	}
}
