/*
 * Scene singleton that holds an inspector-filled array of CostumePath entries and loads one Sprite
 * from Resources on Start.
 */
using UnityEngine;

public class BlacksmithCostumesBank : MonoBehaviour {

    private static BlacksmithCostumesBank instance;
    public CostumePath[] costumesString;

    /// <summary>
    /// Returns the instance set in Awake; if none is set yet, it searches the scene and throws
    /// UnityException when no instance is found.
    /// </summary>
    public static BlacksmithCostumesBank Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(BlacksmithCostumesBank)) as BlacksmithCostumesBank;
                if (instance == null)
                {
                    throw new UnityException("BlacksmithCostumesBank not found");
                }
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    public Sprite myFruit;	// Reference to sprite on Resource folder
	public string path = "Sprites/Graphics_3";

	/// <summary>
	/// If no Sprite exists at path, Resources.Load returns null.
	/// </summary>
	void Start ()
	{
		// Load Sprite from Resource folder
		myFruit = Resources.Load<Sprite>(path);
	}


}
