/*
 * Drives the store screen. On show it takes its goods from a StoreGoodsContext in the navigation
 * context, or else all goods from StoreSystem, and rebuilds the scroll content. Goods are split
 * into packs, IAP single items and currency-priced single items, each section under its own
 * header, and the last two are laid out in grid objects. Tile buttons go to PurchaseHelperSystem,
 * and both a successful purchase and a store refresh rebuild the list. While shown, the slice
 * listens for StoreSystem refreshes; on hide it stops listening and runs the context's OnClosed.
 */
using UnityEngine;
using UnityEngine.UI;
using NORLAFEN.Components.UI;
using System;
using System.Collections.Generic;

namespace NORLAFEN.Venus
{
    public class StoreSliceUI : MonoBehaviour
    {
        [SerializeField] private Slice _slice;


        [Header("Systems")]
        [SerializeField] private StoreSystem _storeSystem;
        [SerializeField] private PurchaseHelperSystem _purchaseHelperSystem;


        [Header("Controls")]
        [SerializeField] private Transform _scrollViewContent;

        [SerializeField] private StoreCategoryHeaderUI _headerDisplay;
        [SerializeField] private StoreGoodCurrencyDisplayUI _currencyDisplay;
        [SerializeField] private StorePackDisplayUI _packDisplay;
        [SerializeField] private GameObject _gridLayoutPrefab;

        private StoreGood[] _currentStoreGoods;
        private StoreGoodsContext _context;

        // ========== Unity Callbacks ==============================

        private void Awake()
        {
            if (_slice == null)
            {
                // The Slice is looked up on this same object only. Without one, the subscriptions
                // below throw.
                _slice = GetComponent<Slice>();
            }

            _slice.OnPrepareShow += Slice_OnPrepareShow;
            _slice.OnPrepareHide += Slice_OnPrepareHide;
        }


        private void Slice_OnPrepareShow()
        {
            StoreGoodsContext ctx = null;
            // A context limits the store to its goods. Without one, _context is reset so a close
            // callback or filter from an earlier show is not reused.
            if (_slice.NavigationContext.TryGet(out ctx))
            {
                _context = ctx;
                _currentStoreGoods = ctx.StoreGoods;
            }
            else
            {
                _context = null;
                _currentStoreGoods = _storeSystem.GetAllGoods();
            }

            PopulateWithGoods(_currentStoreGoods);
            // The handler is added after the first population and removed in Slice_OnPrepareHide,
            // so each show and hide pair adds one handler and removes it.
            _storeSystem.OnGoodsRefreshed += StoreSystem_OnGoodsRefreshed;
        }

        private void Slice_OnPrepareHide()
        {
            _storeSystem.OnGoodsRefreshed -= StoreSystem_OnGoodsRefreshed;
            if (_context != null && _context.OnClosed != null)
            {
                _context.OnClosed();
            }
        }

        private void StoreSystem_OnGoodsRefreshed(StoreGood[] allGoods)
        {
            // Each good already listed is looked up again by ID, so the shown set stays the same
            // while each entry takes its refreshed data.
            var goodsToDisplay = GetFilteredGoods(_currentStoreGoods);
            PopulateWithGoods(goodsToDisplay);
        }

        // ========== Core logic === ===============================
        
        private StoreGood[] GetFilteredGoods(StoreGood[] goods)
        {
            // Goods whose ID StoreSystem no longer returns are dropped, and the input order is
            // kept. For example, A, B, C with B missing gives A, C.
            List<StoreGood> filteredGoods = new List<StoreGood>();
            foreach (var g in goods)
            {
                var foundVrs = _storeSystem.GetGood(g.ID);
                if (foundVrs.HasValue)
                {
                    filteredGoods.Add(foundVrs.Value);
                }
            }
            return filteredGoods.ToArray();
        }

        private void PopulateWithGoods(StoreGood[] goods)
        {
            // Unity destroys objects at the end of the frame, so the old children still exist
            // while the new ones are added.
            foreach (Transform child in _scrollViewContent)
            {
                GameObject.Destroy(child.gameObject);
            }

            // Categorize
            List<StoreGood> packGoods = new List<StoreGood>();
            List<StoreGood> purchaseGoods = new List<StoreGood>();
            List<StoreGood> currencyGoods = new List<StoreGood>();

            foreach (var g in goods)
            {
                // Goods that contain a character are skipped and never appear in this store.
                if (g.HasCharacterContained)
                {
                    continue;
                }

                // A good with more than one item is a pack. This is checked before IAP, so an IAP
                // pack lands in the pack section.
                bool isPack = g.Items.Length > 1;
                if (isPack)
                {
                    packGoods.Add(g);
                }
                else if (g.IsIAP)
                {
                    purchaseGoods.Add(g);
                }
                else
                {
                    currencyGoods.Add(g);
                }
            }

            // Sorting
            purchaseGoods.Sort((x, y) => x.Items[0].Amount.CompareTo(y.Items[0].Amount));
            // IAP single items were sorted by first item amount, smallest first. Packs appear in
            // reverse of the incoming order, and currency goods keep their incoming order.
            packGoods.Reverse();

            // Display

            if (packGoods.Count > 0)
            {
                AddHeaderDisplay("OFFER PACKS");
                foreach (var p in packGoods)
                {
                    AddPackDisplay(p);
                }
            }

            if (purchaseGoods.Count > 0)
            {
                AddHeaderDisplay("SHINE PACKS");
                // Each single-item section gets its own grid object, and its tiles are parented to
                // that grid instead of the scroll content.
                Transform gridTransform = AddGridLayoutGroup();
                foreach (var p in purchaseGoods)
                {
                    AddCurrencyDisplay(p, gridTransform);
                }
            }

            if (currencyGoods.Count > 0)
            {
                AddHeaderDisplay("COIN PACKS");
                Transform gridTransform = AddGridLayoutGroup();
                foreach (var p in currencyGoods)
                {
                    AddCurrencyDisplay(p, gridTransform);
                }
            }
        }
        private void AddHeaderDisplay(string header)
        {

            var ui = GameObject.Instantiate(_headerDisplay, _scrollViewContent);
            ui.transform.localScale = Vector3.one;

            ui.Build(header);
        }

        private void AddPackDisplay(StoreGood g)
        {

            var ui = GameObject.Instantiate(_packDisplay, _scrollViewContent);
            ui.transform.localScale = Vector3.one;

            ui.Build(g, Display_OnPurchaseButtonClicked);

        }

        private void AddCurrencyDisplay(StoreGood g, Transform parent)
        {

            var ui = GameObject.Instantiate(_currencyDisplay, parent);
            ui.transform.localScale = Vector3.one;

            ui.Build(g, Display_OnPurchaseButtonClicked);

        }

        private Transform AddGridLayoutGroup()
        {

            var go = GameObject.Instantiate(_gridLayoutPrefab, _scrollViewContent);
            go.transform.localScale = Vector3.one;
            return go.transform;

        }

        private void Display_OnPurchaseButtonClicked(StoreGood good)
        {
            // The result arrives later through Purchase_OnPromiseRecieved.
            _purchaseHelperSystem.Purchase(good, Purchase_OnPromiseRecieved);
        }

        private void Purchase_OnPromiseRecieved(bool didSucceed)
        {
            if (didSucceed)
            {
                // A failed purchase changes nothing. On success with a context, the same goods are
                // looked up again by ID as on a refresh; without a context, all goods are fetched
                // again.
                PopulateWithGoods(goods: _context != null ? GetFilteredGoods(_currentStoreGoods) : _storeSystem.GetAllGoods());
            }
        }
    }
}
