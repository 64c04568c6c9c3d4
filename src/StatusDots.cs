/*
 * Animates one to three dots in a text, adding a dot every quarter second and cycling.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusDots : MonoBehaviour 
{
	public Text dotsText;
	
	float dotTime;

    // Use this for initialization
    void Start () 
	{
		dotTime = 0f;
		dotsText.text = string.Empty;
	}
	
	// Update is called once per frame
	void Update () 
	{        
        UpdateDots();
    }

	public void UpdateDots()
	{
		// update the dots on the status message
		dotTime += Time.deltaTime * 4f;
		// dotTime grows by 4 per second. At dotTime 5.2, the floor is 5 and 5 % 3 is 2, so two
		// dots are added to the first one, giving "...".
		int numDots = Mathf.FloorToInt(dotTime) % 3;
		string dots = ".";
		for(int i = 0 ; i < numDots ; ++i)
		{
			dots += ".";
		}
		dotsText.text = dots;
	}
}
