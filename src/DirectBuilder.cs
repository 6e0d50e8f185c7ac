/*
 * Maps a trigger tag to a direction vector, where x is -1 for left and 1 for right and y is 1 for
 * up and -1 for down. "Forward" and any unknown tag give zero.
 */
using UnityEngine;

public class DirectBuilder
{
	public Vector2 GetDirect(string TrigerTag)
	{
		Vector2 res=Vector2.zero;
		switch(TrigerTag)
		{
		case "Forward":
			res=Vector2.zero;
			break;
		case "ForwardUP":
			res=new Vector2(0,1);
			break;
		case "ForwardDown":
			res=new Vector2(0,-1);
			break;
		case "Left":
			res=new Vector2(-1,0);
			break;
		case "LeftUp":
			res=new Vector2(-1,1);
			break;
		case "LeftDown":
			res=new Vector2(-1,-1);
			break;
		case "Right":
			res=new Vector2(1,0);
			break;
		case "RightUp":
			res=new Vector2(1,1);
			break;
		case "RightDown":
			res=new Vector2(1,-1);
			break;
		}
		return res;
	}
}
