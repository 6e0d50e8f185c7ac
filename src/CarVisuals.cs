/*
 * Applies a car's saved customization at startup: it toggles each listed addon object by its
 * active status, instantiates the chosen decal prefab from Resources and sets the material colour.
 * The car ID comes from the CarParametrs component on the same object.
 */
using UnityEngine;

[System.Serializable]
public struct Addons
{
	public CarPropery Type;
	public GameObject Obj;
}

public class CarVisuals : MonoBehaviour {
	[SerializeField]
	public Addons[] CurrentCarAddons;
	public Transform CarBody;
	public Renderer carRenderer;
	private CarsData _CarsData=new CarsData();
	private int CarID;

	void Start()
	{
		CarParametrs tempCar=GetComponent<CarParametrs>();
		CarID=tempCar.CarID;
		SetCarAddons();
		SetDecals();
		SetColor();
	}

	private void SetDecals()
	{
		// -1 means no decal is selected.
		int activeDecal=_CarsData.GetActiveDecal(CarID);
		if(activeDecal!=-1)
		{
			// The path is built from the object name and a 1-based index: active decal 0 on an
			// object named Car loads Car/Decal1.
			GameObject DecalObject=Resources.Load<GameObject>(transform.name+"/Decal"+(activeDecal+1));
			if(DecalObject!=null)
			{
				Transform Decal=Instantiate<Transform>(DecalObject.transform,CarBody);
				Decal.gameObject.SetActive(true);
				Decal.name="Decal";
				Decal.gameObject.layer=CarBody.gameObject.layer;
				Decal.localScale=Decal.localScale*1.01f;
				// Only the decal root and its direct children take the body's layer; deeper
				// descendants keep their own.
				foreach(Transform part in Decal)
				{
					part.gameObject.layer=CarBody.gameObject.layer;
				}
			}
			else
			Debug.LogError(" DECAL NOT FOUND! ");
		}
	}

	private void SetCarAddons()
	{
		for(int i=0;i<CurrentCarAddons.Length;i++)
		{
			if(_CarsData.GetCarAddonStatus(CarID,CurrentCarAddons[i].Type)==PartStatus._Active)
			{
				CurrentCarAddons[i].Obj.SetActive(true);
			}
			else
			{
				CurrentCarAddons[i].Obj.SetActive(false);
			}
		}
	}
	
	private void SetColor()
	{
		int activeColor=_CarsData.GetActiveColor(CarID);

		if(activeColor>=0)
			carRenderer.sharedMaterial.color=CarsSettings.Inst.GetColor(activeColor,CarID);
		
	}
}
