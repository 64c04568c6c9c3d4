/*
 * Extends Button so that disabling and enabling also grey or whiten every child Image, deselecting
 * returns to the Normal look, and pointer enter and exit reach InputHandlerManager only while the
 * cursor is visible and navigation is not None.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MyButton : Button {

	Image[] images;

	protected override void Awake ()
	{
		base.Awake ();
		images = GetComponentsInChildren<Image>();
	}

	public void ButtonDisable(){
		interactable = false;
		// Runs Awake again to collect the images when this is called before Awake has run or when
		// none were found.
		if(images == null || images.Length == 0){
			Awake();
		}
		if(images != null && images.Length > 0){
			for(int i=0; i<images.Length; i++){
				images[i].color = Color.grey;
			}
		}
	}

	public void ButtonEnable(){
		if(images == null || images.Length == 0){
			Awake();
		}
		if(images != null && images.Length > 0){
			for(int i=0; i<images.Length; i++){
				images[i].color = Color.white;
			}
		}
		interactable = true;
	}

	public override void OnDeselect (BaseEventData eventData)
	{
		base.OnDeselect (eventData);
		// Forcing the Normal state drops the selected look as soon as focus leaves.
		DoStateTransition (Selectable.SelectionState.Normal, false);
	}

	public override void OnPointerEnter (PointerEventData eventData)
	{
		// While the cursor is hidden, hover enter does nothing, including the base highlight.
		if (Cursor.visible) {
			base.OnPointerEnter (eventData);
			if(navigation.mode != Navigation.Mode.None){
				InputHandlerManager.Instance.OnSelectableEnter(this);
			}
		}
	}

	public override void OnPointerExit (PointerEventData eventData)
	{
		if (Cursor.visible) {
			if(navigation.mode != Navigation.Mode.None){
				InputHandlerManager.Instance.OnSelectableExit(this);
			}
			base.OnPointerExit (eventData);
		}
	}

	public bool IsMouseOver(){
		// Checks the pointer against any UI object in the current EventSystem, not just this
		// button.
		return EventSystem.current.IsPointerOverGameObject();
	}
}
