// Stand-in for the UI Pagination asset (UI.Pagination: PagedRect, Page, PassThroughDragEvents), with the two fields
// this game added to PagedRect: holds the pages (all active, side by side as in the asset's scroll mode) and the current
// page, the one in view (1-based; DefaultPage from Start on), and raises PageChangedEvent with its 0-based index on each
// change; passes drags on to targets.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Pagination
{
    public class Page : MonoBehaviour { }

    public class PagedRect : MonoBehaviour
    {
        public List<Page> Pages = new List<Page>();
        public int DefaultPage = 1;
        public int CurrentPage { get; private set; } = 1;
        public GameObject CollectionPanelScrollRect;
        public ContentSizeFitter ProblematicContentSizeFitter1;
        public UnityEvent<int> PageChangedEvent = new UnityEvent<int>();

        void Start() { SetCurrentPage(DefaultPage, true); }

        public void SetCurrentPage(int newPage, bool initial = false)
        {
            CurrentPage = newPage;
            PageChangedEvent.Invoke(newPage - 1);
        }
    }

    public class PassThroughDragEvents : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public List<GameObject> Targets = new List<GameObject>();
        List<MonoBehaviour> handlers = new List<MonoBehaviour>();

        public void Initialise() { handlers = Targets.Where(t => t != null).SelectMany(t => t.GetComponents<MonoBehaviour>()).ToList(); }

        public void OnBeginDrag(PointerEventData eventData) { Pass<IBeginDragHandler>(h => h.OnBeginDrag(eventData)); }
        public void OnDrag(PointerEventData eventData) { Pass<IDragHandler>(h => h.OnDrag(eventData)); }
        public void OnEndDrag(PointerEventData eventData) { Pass<IEndDragHandler>(h => h.OnEndDrag(eventData)); }

        void Pass<T>(Action<T> action) { foreach (T h in handlers.OfType<T>()) action(h); }
    }
}
