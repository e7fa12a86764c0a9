/*
 * Carousel behaviour for a ScrollRect. Each frame every item is resized by its distance from the
 * _center marker. When paging is on and no drag is active, the content is eased until the item at
 * startingIndex sits on _center. Dragging clears the snapping flag so Update tracks the nearest
 * item as the target, while MoveToPage sets the target directly. The first and last items are kept
 * at the ends of the list and hierarchy and are never chosen as a target, and onItemScrolled fires
 * once when the content settles within half a unit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace MineTo
{
    //for ScrollRect gameobject
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollRectExtension : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        //Public
        [Tooltip("Set minimum scale of item when out of focus")]
        public float minScale = 0.9f;
        [Tooltip("Set maximum scale of item when in the focus")]
        public float maxScale = 1.2f;
        [Tooltip("Set displacement from where scale effect should start")]
        public float displacement = 300;
        [Tooltip("Set paging if item should stop in center")]
        public bool isPagingEnabled = true;
        [Tooltip("Snapping Speed")]
        public float snappingSpeed = 5f;
        [Tooltip("Starting index for view. Must be between 1 to total elements")]
        public int startingIndex = 1;
        private ScrollRect scrollRect;
        [Tooltip("Scrollable area (content of desired ScrollRect)")]
        private RectTransform _scrollingPanel;
        [Tooltip("Elements to populate inside the scroller")]
        public List<RectTransform> _arrayOfElements;
        [Tooltip("Center display area (position of zoomed content). Pivot and Anchor should match that of item. Should be a sibling of content")]
        public RectTransform _center;

        public GameObject first;
        public GameObject last;
        public bool isDraging;
        public float scrollThreshold = 500;
        /// <summary>
        /// While true, Update leaves startingIndex alone. OnBeginDrag clears it and only MoveToPage
        /// sets it again, so after any drag the nearest item is picked every frame.
        /// </summary>
        bool isSnapping = true;
        /// <summary>
        /// Base size read from the first active child; every item's sizeDelta is this size times
        /// its scale.
        /// </summary>
        private Vector2 size;
        int lastItemInViewIndex = -1;

        public delegate void ItemInView(int index);

        public ItemInView onItemScrolled;

        /// <summary>
        /// Makes onItemScrolled fire once per arrival and re-arms it when the content moves off the
        /// target.
        /// </summary>
        bool itemEventCalled = false;

        public void Awake()
        {
            scrollRect = GetComponent<ScrollRect>();
            if (!_scrollingPanel)
            {
                _scrollingPanel = scrollRect.content;
            }
            if (!_center)
            {
                Debug.LogError("Please define the RectTransform for the Center viewport of the scrollable area");
            }
            // An inspector-filled list is kept; only a null or empty one is rebuilt from the
            // children.
            if (_arrayOfElements == null || _arrayOfElements.Count == 0)
            {
                UpdateElements();
            }
        }

        public void UpdateElements()
        {
            // childCount includes inactive children, but only active ones are added to the list.
            int childCount = _scrollingPanel.childCount;
            if (childCount > 0)
            {
                _arrayOfElements = new List<RectTransform>();
                //getting all the child elements from _scrollingPanel and adding them to a list
                for (int i = 0; i < childCount; i++)
                {
                    if(_scrollingPanel.GetChild(i).gameObject.activeInHierarchy)
                        _arrayOfElements.Add(_scrollingPanel.GetChild(i).GetComponent<RectTransform>());
                }
                size = _arrayOfElements[0].sizeDelta; 
            }

            //this is required for paging
            if (isPagingEnabled && childCount > 0)
            {
                // Remove then Add moves the last item to the end of the list, matching the sibling
                // moves below.
                _arrayOfElements.Remove(last.GetComponent<RectTransform>());
                _arrayOfElements.Add(last.GetComponent<RectTransform>());
                first.transform.SetAsFirstSibling();
                last.transform.SetAsLastSibling();
            }
        }

        //Zooming in and out the item till minimum and maximum scale with displacement after which which scale is constant
        private void Update()
        {
            if (_arrayOfElements == null)
                return;

            int totalElements = _arrayOfElements.Count;
            if (totalElements < 1)
                return;
            float dist = 0;
            float minDist = Mathf.Infinity;
            float currentSize = 0;
            for (int i = 0; i < totalElements; i++)
            {
                dist = (_center.position - _arrayOfElements[i].position).magnitude;
                // Scale falls with distance and is floored at minScale. With the defaults, dist 0
                // gives 1.2, dist 100 gives 1.2/(1+1/3) = 0.9, and anything further stays at 0.9.
                float scale = Mathf.Max(minScale, maxScale / (1 + (dist / (displacement))));
                _arrayOfElements[i].sizeDelta = size * scale;

                if ((dist < minDist && !isSnapping))
                {
                    minDist = dist;
                    startingIndex = i;
                    currentSize = scale;
                }
            }

            // Clamping to 1..count-2 keeps the first and last items out of reach as targets; with
            // 5 items the target is 1 to 3.
            if (startingIndex < 1)
                startingIndex = 1;
            if (startingIndex >= totalElements - 1)
                startingIndex = totalElements - 2;

            if (!isDraging && isPagingEnabled)
            {
                ScrollingElements(-_arrayOfElements[startingIndex].anchoredPosition + _center.anchoredPosition);
            }
        }

        void ScrollingElements(Vector2 position)
        {
            // While the content moves faster than scrollThreshold, inertia is left running;
            // snapping starts once it slows down.
            if(scrollRect.velocity.magnitude > scrollThreshold)
            {
                return;
            }

            scrollRect.StopMovement();
            // Closes the fraction deltaTime*snappingSpeed of the remaining gap each frame. At 60
            // fps with speed 5 that is about 8%, so the approach slows as it nears the target.
            Vector2 newPosition = Vector2.Lerp(_scrollingPanel.anchoredPosition, position, Time.deltaTime * snappingSpeed);
            // The axis the ScrollRect does not scroll on keeps its current value.
            if (!scrollRect.vertical)
            {
                newPosition.y = _scrollingPanel.anchoredPosition.y;
            }else if (!scrollRect.horizontal)
            {
                newPosition.x = _scrollingPanel.anchoredPosition.x;
            }
            _scrollingPanel.anchoredPosition = newPosition;

            if((_scrollingPanel.anchoredPosition-position).magnitude <= 0.5f)
            {
                if(!itemEventCalled && onItemScrolled != null)
                {
                    onItemScrolled(startingIndex);
                }
                itemEventCalled = true;
            }else
            {
                itemEventCalled = false;
            }
        }

        public void MoveToPage(int page)
        {
            isSnapping = true;
            startingIndex = page;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            isDraging = true;
            isSnapping = false;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            isDraging = false;
            scrollRect.enabled = true;
        }

        public void OnDrag(PointerEventData eventData)
        {
        }
    }
}
