/*
 * Sample list content: TestCellView shows its string as a title and logs it on button press, and
 * TestListContentProvider reports 10000 cells labeled by index.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using QuaviTro.UI;

namespace QuaviTro.Test
{
    public class TestCellView : CellView
    {
        [SerializeField]
        private TMP_Text _Title;

        [SerializeField]
        private Image _Image;

        private string _Data;

        public void Setup(string data)
        {
            _Data = data;
            _Title.text = _Data; 
        }

        public void OnButtonPressed(){
            Debug.Log("Cell button pressed: " + _Data, this);
        }
    }

    public class TestListContentProvider : ListContentProvider
    {
        public override int CellCount
        {
            get
            {
                return 10000;
            }
        }

        /// <summary>
        /// Casts with as, so the prototype must be a TestCellView or this fails with a null
        /// reference; index 42 shows "Cell 42".
        /// </summary>
        protected override void SetupCell(CellView view, int index)
        {
            (view as TestCellView).Setup("Cell " + index);
        }
    }
}
