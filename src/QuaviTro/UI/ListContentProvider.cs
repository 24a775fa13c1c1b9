/*
 * Supplies and recycles cell views for a list. Subclasses override CellCount, SetupCell and
 * optionally CellHeight. GetCellView reuses a cached view or clones the hidden prototype, then
 * fills it through SetupCell. ReleaseCellView hides a view and keeps it for reuse up to a cache
 * limit.
 */
using UnityEngine;
using System.Collections.Generic;

namespace QuaviTro.UI
{
    public class ListContentProvider : MonoBehaviour
    {
        public virtual int CellCount
        {
            get
            {
                return 0;
            }
        }

        [SerializeField]
        protected float _CellHeight = 60f;

        [SerializeField]
        protected CellView _PrototypeCellView;

        [SerializeField]
        private int _MaxViewCacheSize = 16;

        /// view cached by this content provider.
        private List<CellView> _ViewCache;

        private void Awake()
        {
            // Hides the template so it never shows as a cell; clones made from it start inactive
            // too.
            _PrototypeCellView.gameObject.SetActive(false);
            _ViewCache = new List<CellView>();
        }

        protected virtual void SetupCell(CellView view, int index)
        {
        }

        /// Return a CellView filled with data from this provider.
        public CellView GetCellView(int index)
        {
            CellView cv;
            if (_ViewCache.Count > 0)
            {
                // Takes from the end of the cache so the removal does not shift the list.
                cv = _ViewCache[_ViewCache.Count - 1];
                _ViewCache.RemoveAt(_ViewCache.Count - 1);
            }
            else
            {
                cv = Instantiate(_PrototypeCellView);
                // Only fresh clones need Init, since cached views already hold their
                // RectTransform.
                cv.Init();
            }

            SetupCell(cv, index);

            return cv;
        }

        /// Releasing a cell from a ListContentProvider.
        public void ReleaseCellView(CellView view)
        {
            view.gameObject.SetActive(false);
            // Keeps at most _MaxViewCacheSize views, 16 by default; once the cache is full,
            // further released views are destroyed.
            if (_ViewCache.Count < _MaxViewCacheSize)
            {
                _ViewCache.Add(view);
            }
            else
            {
                Destroy(view.gameObject);
            }
        }

        public virtual float CellHeight
        {
            get
            {
                return _CellHeight;
            }
        }
    }
}
