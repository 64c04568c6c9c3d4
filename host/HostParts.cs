// The host's part, building what Unity's scene files would: what clips, the mouse and the drawn screen would do, which no script of the game does.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// A clip's active-state curves: its events switch the panel's content on and off.
public class ClipContent : MonoBehaviour
{
	public GameObject[] content;

	void ShowContent() { foreach (GameObject g in content) g.SetActive(true); }
	void HideContent() { foreach (GameObject g in content) g.SetActive(false); }
}

// A button that only the mouse reaches (the tutorial's X, the pause popup's Quit): a key clicks it while it is shown.
public class KeyButton : MonoBehaviour
{
	public KeyCode key;

	void Update()
	{
		if (Input.GetKeyDown(key)) ExecuteEvents.Execute(gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
	}
}

// The highlight of the selected button, which the screen would show: one line when the selection changes.
public class SelectionPrinter : MonoBehaviour
{
	GameObject last;

	void LateUpdate()
	{
		GameObject now = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
		if (now == last) return;
		last = now;
		if (now != null) PlayerLoop.Output.WriteLine("[" + now.name + "] selected");
	}
}

// A player's conveyor, which the screen would show: the boxes from the one under the tools, R red, R+ red with a horseshoe, B blue.
public class ConveyorPrinter : MonoBehaviour
{
	public PlayerManager playerManager;
	string last = "";

	void LateUpdate()
	{
		MoveBox m = playerManager.moveBox;
		if (m.GetAnimateStep()) return;
		string now = "";
		for (int k = 0; playerManager.IsPlayerActive && k < m.lista.Count; k++)
		{
			BoxType t = m.lista[(m.indexFirstBox + k) % m.lista.Count].GetTypeBox();
			now += (k > 0 ? " " : "") + (t == BoxType.blue ? "B" : t == BoxType.redPlus ? "R+" : "R");
		}
		if (now == last) return;
		last = now;
		if (now != "") PlayerLoop.Output.WriteLine("[" + name + "] " + now);
	}
}
