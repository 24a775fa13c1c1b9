/*
 * Virtualized vertical list over a ScrollRect: the scroll content is sized for every cell, but
 * live views exist only for rows near the viewport. On each scroll, the normalized position
 * becomes a first visible index and a window size. UpdateContent then reconciles the active cells
 * with that window, returning views outside it to the content provider and requesting new ones
 * only for newly exposed indices. Cells are anchored to the top edge, stretched horizontally, and
 * placed by index from padding, cell height and spacing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace QuaviTro.UI
{
    public class ListView : MonoBehaviour
    {
        [SerializeField]
        private ListContentProvider _ContentProvider;

        [SerializeField]
        private float _PaddingTop = 10f;

        [SerializeField]
        private float _PaddingBottom = 10f;

        [SerializeField]
        private float _PaddingHorizontal = 10f;

        [SerializeField]
        private float _CellSpacing = 10f;

        private ScrollRect _ScrollRect;

        /// <summary>
        /// Cached content size; its y is the full list height that the scroll math uses.
        /// </summary>
        private Vector2 _ContentSizeDelta;

        private Coroutine _UpdateContentCoroutine;

        /// view cells that are cached in the scrollview
        private List<CellView> _ActiveCells;

        /// the index of the first active cell
        private int _ActiveCells1stIdx;

        private void Awake()
        {
            _ScrollRect = GetComponent<ScrollRect>();
            _ContentSizeDelta = _ScrollRect.content.sizeDelta;

            _ActiveCells = new List<CellView>();
            _ScrollRect.onValueChanged.AddListener(OnScrollRectValueChanged);
        }

        private void Start()
        {
            _ContentSizeDelta = _ScrollRect.content.sizeDelta;
            SetContentHeight();

            // Two more than the whole rows that fit, then bounded to 1..CellCount: viewport 500,
            // cell 60 and spacing 10 give 2 + 7 = 9. An empty list yields 0.
            int nActiveCells = 2 + (int)(_ScrollRect.viewport.rect.height / (_ContentProvider.CellHeight + _CellSpacing));
            nActiveCells = Mathf.Max(1, nActiveCells);
            nActiveCells = Mathf.Min(nActiveCells, _ContentProvider.CellCount);
            UpdateContent(0, nActiveCells);
        }

        private void SetContentHeight()
        {
            // Padding plus all cells plus the spacing between them: 3 cells of 60 with spacing 10
            // and padding 10 each side give 20 + 180 + 20 = 220. The content is written only when
            // the height changes.
            var h = _PaddingTop + _PaddingBottom + _ContentProvider.CellCount * _ContentProvider.CellHeight + (_ContentProvider.CellCount > 0 ? (_ContentProvider.CellCount - 1) * _CellSpacing : 0);
            if (_ContentSizeDelta.y != h)
            {
                _ContentSizeDelta.y = h;
                _ScrollRect.content.sizeDelta = _ContentSizeDelta;
            }
        }

        /// get the anchored position/sizeDelta for a cell view by index
        /// anchor is on the top-left corner
        private Vector2 GetItemAnchoredPosition(int itemIdx)
        {
            return new Vector2(0, -(_PaddingTop + _ContentProvider.CellHeight * itemIdx + _CellSpacing * itemIdx));
        }

        private Vector2 GetItemSizeDelta(int itemIdx)
        {
            // Anchors span the parent's width, so a negative x makes each cell _PaddingHorizontal
            // narrower than the content.
            return new Vector2(-_PaddingHorizontal, _ContentProvider.CellHeight);
        }

        private void ReleaseActiveCells()
        {
            for (var i = 0; i < _ActiveCells.Count; i++)
            {
                _ContentProvider.ReleaseCellView(_ActiveCells[i]);
            }
            _ActiveCells.Clear();
        }
 
        private void OnScrollRectValueChanged(Vector2 v)
        {
            float viewportHeight = _ScrollRect.viewport.rect.height;
            // Normalized y is 1 at the top and 0 at the bottom, so (1 - y) times the scrollable
            // range is the distance scrolled. Subtracting top padding and dividing by the row
            // stride gives the row. With content 700010, viewport 500, stride 70 and y 0.5:
            // (349755 - 10) / 70 = 4996.36, truncated to 4996.
            int firstVisibleCellIdx = (int)(((1 - v.y) * (_ContentSizeDelta.y - viewportHeight) - _PaddingTop) / (_ContentProvider.CellHeight + _CellSpacing));
            firstVisibleCellIdx = Mathf.Max(0, firstVisibleCellIdx);
            int nActiveCells = 2 + (int)(viewportHeight / (_ContentProvider.CellHeight + _CellSpacing));
            nActiveCells = Mathf.Max(1, nActiveCells);
            // Limits the window at the end of the list: first index 9995 of 10000 leaves 5 cells.
            nActiveCells = Mathf.Min(nActiveCells, _ContentProvider.CellCount - firstVisibleCellIdx);
            UpdateContent(firstVisibleCellIdx, nActiveCells);
        }

        // Re-populate the cells and re-position the active cell window should be in view. 
        private void UpdateContent(int startIdx, int nCells)
        {
            // release cells and positions to be repositioned.
            while (_ActiveCells1stIdx < startIdx && _ActiveCells.Count > 0)
            {
                // Drops cells above the new window from the front, advancing the first index with
                // each one.
                _ContentProvider.ReleaseCellView(_ActiveCells[0]);
                _ActiveCells.RemoveAt(0);
                _ActiveCells1stIdx++;
            }

            // Trims from the back so the kept cells, plus the (_ActiveCells1stIdx - startIdx)
            // cells still to be prepended, fit in nCells. Scrolling up from window 10..18 to start
            // 7 with 9 cells keeps 9 - 3 = 6 cells, 10..15. A far upward jump makes the limit
            // negative and releases everything.
            while (_ActiveCells.Count > 0 && _ActiveCells.Count > nCells - (_ActiveCells1stIdx - startIdx))
            {
                _ContentProvider.ReleaseCellView(_ActiveCells[_ActiveCells.Count - 1]);
                _ActiveCells.RemoveAt(_ActiveCells.Count - 1);
            }

            // Prepends missing rows above only while cells remain. After a full release the old
            // first index is stale, and filling down from it would build every row in between.
            if (_ActiveCells.Count > 0)
            {
                while (_ActiveCells1stIdx > startIdx)
                {
                    CellView cv = SetupCellAt(--_ActiveCells1stIdx);
                    _ActiveCells.Insert(0, cv);
                }
            }

            // Kept cells now start exactly at startIdx, so appending from Count continues the run.
            // Scrolling down from 10..18 to start 12 releases 10 and 11, keeps 7 cells, and
            // appends rows 19 and 20.
            _ActiveCells1stIdx = startIdx;
            for (var itemIdx = _ActiveCells.Count; itemIdx < nCells; itemIdx++)
            {
                CellView cv = SetupCellAt(itemIdx + _ActiveCells1stIdx);
                _ActiveCells.Add(cv);
            }
        }

        private CellView SetupCellAt(int idx)
        {
            CellView cv = _ContentProvider.GetCellView(idx);
            cv.RT.SetParent(_ScrollRect.content);
            // Resets the local transform because reparented clones and recycled views may carry
            // other values.
            cv.RT.localPosition = Vector3.zero;
            cv.RT.localScale = Vector3.one;
            cv.RT.localRotation = Quaternion.identity;

            // Top-stretch anchors, so anchoredPosition counts down from the content's top edge and
            // the width follows the content.
            cv.RT.anchorMin = new Vector2(0, 1);
            cv.RT.anchorMax = new Vector2(1, 1);
            cv.RT.anchoredPosition = GetItemAnchoredPosition(idx);
            cv.RT.sizeDelta = GetItemSizeDelta(idx);

            // Shown only after placement; ReleaseCellView hides it again.
            cv.gameObject.SetActive(true);

            return cv;
        }
    }
}
