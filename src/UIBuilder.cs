/*
 * In Awake, builds the collection panel from its prefab under scrollPanelsParent and registers its
 * Page with pagedRect. It routes the panel's drag pass-through to pagedRect and gives pagedRect
 * the panel's scroll rect and content size fitter.
 */
using UnityEngine;
using UI.Pagination;

public class UIBuilder : MonoBehaviour
{
	public PagedRect pagedRect;
	public Transform scrollPanelsParent;
	[Header("Panels")]
	public GameObject collectionPanelPrefab;

	[SerializeField] private GameObject screenSlider;

	#region Unity Functions.

	private void Awake()
	{
		InstantiateNewPanel(collectionPanelPrefab);
	}

	#endregion

	/// <summary>
	/// Expects the prefab to hold a Page, a PassThroughDragEvents child with at least one target
	/// slot, and a ContentSizeFitter at child 0 of child 0. CollectionUI is optional.
	/// </summary>
	private void InstantiateNewPanel(GameObject prefab)
	{
		Transform panel = Instantiate(prefab, scrollPanelsParent).transform;

		pagedRect.Pages.Add(panel.GetComponent<Page>());
		panel.GetComponentInChildren<PassThroughDragEvents>().Targets[0] = pagedRect.gameObject;

		GameObject panelScrollRect = panel.gameObject.transform.GetComponentInChildren<PassThroughDragEvents>().gameObject;

		// ScrollRect's are with the Panel directly. 
		pagedRect.CollectionPanelScrollRect = panelScrollRect;
		pagedRect.ProblematicContentSizeFitter1 = panelScrollRect.transform.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.ContentSizeFitter>();

		CollectionUI collectionUI = panel.GetComponent<CollectionUI>();
		if (collectionUI != null)
		{
			collectionUI.AddEventPassTarget (screenSlider);
		}
	}
}
