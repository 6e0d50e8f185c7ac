/*
 * Computes a car's driving stats from its upgrade level for each property plus the bonus of any
 * active addon, and stores them in public fields. ReadParametrs must run before the fields are
 * read: ControllerCar.Awake calls it and then copies every value.
 */
using UnityEngine;

public class CarParametrs : MonoBehaviour {
	public int CarID;
	public int CarSpeed;
	public float CarAcceleration;
	public float CarBreak;
	public float CarHandling;
	public float CarHealth;
	public bool JumpStatus;
	public int JumpTime;
	public bool BoostStatus;
	public int BoostTime;

	private CarsData _CarsData=new CarsData();
	
	public void ReadParametrs()
	{
		CarPropery property;
		PartStatus tempStatus;
		// The addon array is indexed by (int)CarPropery, so the enum value selects that property's
		// addon slot.
		Addon[] thisCarAddons=CarsSettings.Inst.GetAddonsList(CarID);
		
		tempStatus=_CarsData.GetCarAddonStatus(CarID,CarPropery._Boost);
		// Both values are reset first, so an inactive addon always reads false and 0, even on a
		// repeat call.
		BoostStatus=false;BoostTime=0;
		
		if(tempStatus==PartStatus._Active)
		{
			BoostStatus=true;
			BoostTime=thisCarAddons[(int)CarPropery._Boost].Data;
		}
		
		tempStatus=_CarsData.GetCarAddonStatus(CarID,CarPropery._Jump);
		JumpStatus=false;JumpTime=0;
		if(tempStatus==PartStatus._Active)
		{
			JumpStatus=true;
			JumpTime=thisCarAddons[(int)CarPropery._Jump].Data;
		}

		property=CarPropery._Speed;
		CarSpeed=CarsSettings.Inst.GetCarElementData(CarID,property,_CarsData.CarLevel(CarID,property))+AddonsData(property);
		property=CarPropery._Acceleration;
		float tempAceel=CarsSettings.Inst.GetCarElementData(CarID,property,_CarsData.CarLevel(CarID,property))+AddonsData(property);
		// Acceleration is stored as speed divided by the acceleration stat, so a higher stat gives
		// a smaller value: speed 200 with stat 50 gives 4. ControllerCar uses it as the time
		// needed to reach top speed.
		CarAcceleration=CarSpeed/tempAceel;
		
		property=CarPropery._Break;
		float tempBreak=CarsSettings.Inst.GetCarElementData(CarID,property,_CarsData.CarLevel(CarID,property))+AddonsData(property);
		// Brake and steering stats are scaled down by ten, e.g. 35 becomes 3.5.
		CarBreak=tempBreak/10f;
		
		property=CarPropery._Steering;
		CarHandling=(CarsSettings.Inst.GetCarElementData(CarID,property,_CarsData.CarLevel(CarID,property))+AddonsData(property))/10f;
		
		property=CarPropery._Health;
		CarHealth=CarsSettings.Inst.GetCarElementData(CarID,property,_CarsData.CarLevel(CarID,property))+AddonsData(property);
	}

	/// <summary>
	/// Returns the addon's Data when the addon for this property is active, otherwise 0, so
	/// inactive addons add nothing.
	/// </summary>
	private int AddonsData(CarPropery property)
	{
		if(_CarsData.GetCarAddonStatus(CarID,property)==PartStatus._Active)
		{
			Addon[] thisCarAddons=CarsSettings.Inst.GetAddonsList(CarID);
			return thisCarAddons[(int)property].Data;
		}
		else
			return 0;
	}
}
