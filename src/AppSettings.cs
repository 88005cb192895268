/*
 * Integer ids shared across the scenes. The job ids 0 to 7 select Barbie's dress and behaviour.
 * The object ids index her prop list.
 */
using UnityEngine;

public class AppSettings {

	public const int MAX_OBJECT_ON_SCENE = 12;
	
	/// <summary>
	/// BarbieCtrl compares Registry.selectedBarbie against these values and uses them as indexes
	/// into barbieJobDresses, so that list must follow this order.
	/// </summary>
	public const int ACTRESS = 0;
	public const int ROCKSTAR = 1;
	public const int DOCTRESS = 2;
	public const int ARTIST = 3;
	public const int TENNIS_PLAYER = 4;
	public const int DANCER = 5;
	public const int LIFEGUARD = 6;
	public const int CHEF = 7;

	/// <summary>
	/// These ids index BarbieCtrl.barbieJobProps directly, so that list needs at least 17 entries
	/// in exactly this order.
	/// </summary>
	public const int OBJ_BLOCKNOTE1 = 0;
	public const int OBJ_OSCAR = 1;
	public const int OBJ_PEN = 2;
	public const int OBJ_BRUSH = 3;
	public const int OBJ_BUCKET = 4;
	public const int OBJ_PALETTE = 5;
	public const int OBJ_BOWL = 6;
	public const int OBJ_COOKBOOK = 7;
	public const int OBJ_SPOON = 8;
	public const int OBJ_BLOCKNOTE2 = 9;
	public const int OBJ_THERMOMETER = 10;
	public const int OBJ_BINOCULAR = 11;
	public const int OBJ_WHISTLE = 12;
	public const int OBJ_GUITAR1 = 13;
	public const int OBJ_GUITAR2 = 14;
	public const int OBJ_RACQUET = 15;
	public const int OBJ_TENNISBALL = 16;
}
