/*
 * Splits the screen among up to four players. CalculateCameraViewport picks this camera's viewport
 * rectangle and orthographic size from the player count and this player's index. It then calls
 * SetUpBorders, which switches on the border objects along edges that face another player's view.
 * EnableCamera and DisableCamera only toggle the camera.
 */
using UnityEngine;

public class PlayerCamera : MonoBehaviour
{
    public Camera thisCamera;
	/// <summary>
	/// Indexed by a Direction value cast to int, so the array order must match that enum.
	/// </summary>
	public GameObject[] borderObjs;

    public void EnableCamera()
    {
        thisCamera.enabled = true;
    }

    public void DisableCamera()
    {
        thisCamera.enabled = false;
    }

    public void CalculateCameraViewport(int playerId)
    {
		int playerCount = GameManager.Instance.PlayerCount;
		float x = 0.0f;
		float y = 0.0f;
		float w = 1.0f;
		float h = 1.0f;
		// The default scales a width of 10.2 by the main camera's height/width. At 1920x1080 that
		// is 10.2 * 0.5625 = 5.7375, the fixed size the half-height views use.
		float orthoSize = 10.2f * ((float)Camera.main.pixelHeight / (float)Camera.main.pixelWidth);

		switch (playerCount) 
		{
		case 2:
			orthoSize = 5.7375f;
			h = 0.5f;
			// Player 0 gets the top half (y 0.5) and player 1 the bottom half (y 0).
			y = 0.5f - (playerId * 0.5f);
			break;

		case 3:
			h = 0.5f;
			if(playerId > 0)
			{
				w = 0.5f;
				// Players 1 and 2 share the bottom row: (1-1)%2 gives x 0 and (2-1)%2 gives x 0.5.
				// Player 0 spans the whole top half.
				x = 0.5f * ((playerId - 1) % 2);
			}
			else
			{
				orthoSize = 5.7375f;
				y = 0.5f;
			}
			break;

		case 4:
			h = 0.5f;
			w = 0.5f;
			// Quadrants are 0 top-left, 1 top-right, 2 bottom-left and 3 bottom-right. Any count
			// without a case keeps the full-screen rectangle.
			x = 0.5f * (playerId % 2);
			y = (playerId < 2) ? 0.5f : 0.0f;
			break;
		}

		thisCamera.orthographicSize = orthoSize;
		thisCamera.rect = new Rect(x, y, w, h);
		SetUpBorders(playerId, playerCount);
    }


	void SetUpBorders(int playerId, int count)
	{
		switch (count) 
		{
		case 1:
			ChangeBorderState(Direction.LEFT, false);
			ChangeBorderState(Direction.RIGHT, false);
			ChangeBorderState(Direction.UP, false);
			ChangeBorderState(Direction.DOWN, false);
			break;

		case 2:
			ChangeBorderState(Direction.LEFT, false);
			ChangeBorderState(Direction.RIGHT, false);
			ChangeBorderState(Direction.UP, playerId == 1);
			ChangeBorderState(Direction.DOWN, playerId == 0);
			break;

		case 3:
			// With three players, the top view gets a bottom border, and each bottom view gets a
			// top border plus a border on the side facing the other bottom view.
			ChangeBorderState(Direction.LEFT, playerId == 2);
			ChangeBorderState(Direction.RIGHT, playerId == 1);
			ChangeBorderState(Direction.UP, playerId > 0);
			ChangeBorderState(Direction.DOWN, playerId == 0);
			break;

		case 4:
			// The even ids sit in the left column, so they get a right border. The top row (ids 0
			// and 1) gets a bottom border.
			ChangeBorderState(Direction.LEFT, (playerId % 2) != 0);
			ChangeBorderState(Direction.RIGHT, (playerId % 2) == 0);
			ChangeBorderState(Direction.UP, playerId > 1);
			ChangeBorderState(Direction.DOWN, playerId < 2);
			break;
		}
	}

	void ChangeBorderState(Direction dir, bool state)
	{
		borderObjs[(int)dir].SetActive(state);
	}
}
