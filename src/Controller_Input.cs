/*
 * Turns HUD pedal touches, device tilt and joystick input into Axis_X, Axis_Y, Jump and Boost
 * every frame, for subclasses such as ControllerCar to read. Pedals register through the
 * _HUD_Pedal event, which fills one slot per PedalType. Input is read only while PedalInited is
 * true, which follows the acceleration pedal's status or LockPedals and UnlockPedals.
 */
using UnityEngine;

public class Controller_Input : MonoBehaviour {
	private struct PedalsData 
	{
		public bool Status;
		public HUD_Pedal Data;
	}

	private float axis_X;
	private float axis_Y;
	private PedalsData[] Pedals;
	protected bool PedalInited;
	private int countPedalInited;

	public float Axis_X
	{
		get { return axis_X; }
		set { axis_X = value; }
	}

	public float Axis_Y
	{
		get { return axis_Y; }
		set { axis_Y = value;}
	}
	
	public bool Jump { get; set; }
	public bool Boost { get; set; }

	public void Awake()
	{
		// Six slots indexed by (int)PedalType, so a pedal type above 5 would throw in SetPedals.
		Pedals=new PedalsData[6];
		for(int i=0;i<Pedals.Length;i++)
		{
			Pedals[i]=new PedalsData();
			Pedals[i].Status=false;
		}
	}

	public void OnEnable()
	{
		EventManager
			.AddListener<PedalType, HUD_Pedal, bool>(GameEvent._HUD_Pedal, new Callback<PedalType, HUD_Pedal, bool>(SetPedals));
	}    
	public void OnDisable()
	{
		EventManager
			.RemoveListener<PedalType, HUD_Pedal, bool>(GameEvent._HUD_Pedal, new Callback<PedalType, HUD_Pedal, bool>(SetPedals));
    }

	/// <summary>
	/// SET AND INIT BUTTONS TO INPUT
	/// </summary>
	private void SetPedals (PedalType _type, HUD_Pedal pedal, bool status)
	{
		Pedals[(int)_type].Status=status;
		Pedals[(int)_type].Data=pedal;
		// Input is read only while the acceleration pedal is registered as active.
		if(_type==PedalType.Acceleration)	PedalInited=status;
	}
    
	void Update()
	{
			// The axes reset every frame, so released input reads as zero. Jump and Boost keep
			// their last values while PedalInited is false.
			Axis_Y=0f;
			Axis_X=0f;
		if(PedalInited)
		{
			//_Speed
			string valueMove="Speed";
			string valueBreak="Break";
			string valueNitro="Nitro";
			string valueJump="Jump";
			
			// _Steering
			if(PlayerData.CurrentControlType==ControlType._FromAccelerometer)
				Axis_X=Input.acceleration.x*2;
			else
			{
				int tempPedalID=(int)PedalType.SteerLeft;
				if(Pedals[tempPedalID].Status 
					&& Pedals[tempPedalID].Data.Touched)
				{
					Axis_X=-1f;
				}
				
				// Right is checked after left, so holding both steers right.
				tempPedalID=(int)PedalType.SteerRight;
				if(Pedals[tempPedalID].Status 
					&& Pedals[tempPedalID].Data.Touched)
				{
					Axis_X=1f;
				}
			}
			
			// A connected joystick overrides both tilt and touch steering.
			if(ESystem.isJoyConnectted)
			{
				Axis_X=Input.GetAxis("Horizontal");
			}
			//		Jump
			Jump=Pedals[(int)PedalType.Jump].Status
				&&(Pedals[(int)PedalType.Jump].Data.Touched
				||Input.GetButton(valueJump));
			//		Boost
			Boost=Pedals[(int)PedalType.Boost].Status
				&&(Pedals[(int)PedalType.Boost].Data.Touched
				||Input.GetButton(valueNitro));
				
			if(Pedals[(int)PedalType.Acceleration].Status)
			{
				if (Pedals[(int)PedalType.Acceleration].Data.Touched||
					(Input.GetAxis(valueMove)>0||
					Input.GetButton(valueMove)))
				{
					Axis_Y=1;
				}
			}
			// Brake is checked after the accelerator, so pressing both gives -1.
			if(Pedals[(int)PedalType.Break].Status)
			{
				if (Pedals[(int)PedalType.Break].Data.Touched
					||(Input.GetAxis(valueMove)<0
					||Input.GetButton(valueBreak)))
				{
					Axis_Y=-1;
				}

			}
		}
	}

}
