/*
 * Holds shared audio clips, sprites, colors and prefabs behind a singleton. During play, the first
 * read of singleton instantiates the ResourceSystem prefab from a Resources folder and keeps it
 * across scene loads. Outside play mode the getter searches the open scene instead. Awake
 * registers the first instance and destroys any later one.
 */
using FullInspector;
using UnityEngine;

public class ResourceSystem : BaseBehavior
{
	private static ResourceSystem _singleton;

	public BulletImpact bulletImpact;
	public GameObject lootChest;

	//Sounds
	public AudioClip carHitGround;
	public AudioClip targetAcquire;
	public AudioClip boosterClip;
	public AudioClip boosterClip2;
	public AudioClip boosterClip3;
	public AudioClip enterSlomoClip;
	public AudioClip exitSlomoClip;
	public AudioClip gunShotClip;
	public AudioClip explosionClip;
	public AudioClip coinClip;
	public AudioClip carLandClip;
	public AudioClip carJumpClip;
	public AudioClip endGameClip;
	public AudioClip xpGainLoop;
	public AudioClip lvlupClip;
	public AudioClip buttonPressClip;
	public AudioClip RockBreakClip;
	public AudioClip shineRevealClip;
	public AudioClip chestBumpClip;
	public AudioClip chestOpenClip;
	public AudioClip dialogAppearClip;
	public AudioClip endSentenceClip;

	//Resources
	public Sprite banana;

	public AudioClip[] engineClips;
	public Sprite[] driverSprites;
	public Sprite driverCluck;
	public Sprite[] trophyImages;
	public Color[] trophyColors;

	public Sprite playIcon;

	public static ResourceSystem singleton
	{
		get
		{
			// Outside play mode nothing is instantiated, so FindObjectOfType returns null when the
			// open scene has no ResourceSystem.
			if (Application.isPlaying)
			{
				if (!_singleton)
				{ 
					GameObject inst = GameObject.Instantiate(Resources.Load<GameObject>("ResourceSystem"));
					DontDestroyOnLoad(inst);
					_singleton = inst.GetComponent<ResourceSystem>();
				}
                return _singleton;
            }
            else
            {
                return FindObjectOfType<ResourceSystem>();
            }
        }
    }

	void Awake()
	{
		// BaseBehavior's setup runs before the duplicate check.
		base.Awake();

		// When the getter instantiates the prefab, Awake runs inside Instantiate while _singleton
		// is still null, so the new instance registers itself here before the getter assigns the
		// same object.
		if (_singleton != null)
		{
			Debug.LogError("Multiple Resource System instances detected, removing duplicate.");
			Destroy(gameObject);
		}
		else
		{
			_singleton = this;
		}
	}

	/// <summary>
	/// Returns null outside play mode. Otherwise Next's upper bound is exclusive, so the index runs
	/// from 0 to Length - 1, and an empty driverSprites array makes the lookup throw.
	/// </summary>
	public static Sprite randomDriver(System.Random random)
	{
		if (!Application.isPlaying)
		{
			return null;
		}
        else
        {
            return singleton.driverSprites[random.Next(0, singleton.driverSprites.Length)];
        }
    }
}
