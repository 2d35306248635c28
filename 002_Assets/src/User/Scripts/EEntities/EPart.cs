/*
 * Receives Unity EventSystem pointer enter, exit, click and drag callbacks and holds a view
 * GameObject reference; every handler body is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class EPart : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler,IEndDragHandler, IPointerClickHandler
{

	[Header("View")]
	public GameObject view;


	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{

	}

	public void OnPointerEnter (PointerEventData eventData)
	{

	}


	public void OnPointerClick (PointerEventData eventData)
	{

	}

	/// <summary>
	/// Implemented explicitly, so it is reachable only through the IBeginDragHandler interface.
	/// </summary>
	void IBeginDragHandler.OnBeginDrag (PointerEventData eventData)
	{

	}


	public void OnDrag (PointerEventData eventData)
	{

	}

	public void OnEndDrag (PointerEventData eventData)
	{

	}

	void IPointerExitHandler.OnPointerExit (PointerEventData eventData)
	{

	}
}
