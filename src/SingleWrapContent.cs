/*
 * Fills a wrapping list with product items, one per goods entry, and clears the Value flag of each
 * reused item.
 */
using UnityEngine;
using System;
using com.sytelor;
using System.Collections.Generic;

public class SingleWrapContent : WrapContentBase
{

	protected override void Awake()
	{
		base.Awake ();
	}

	public void InitializeProduct(List<GoodsCommonItemModel> goodList, Action callback)
	{
		int maxCount = goodList.Count;

		InstantiateItems (
			maxCount,
            (item, index) => {
				// Only the Value reset depends on this check; SetProtuct runs for every item,
				// using its index into goodList.
				if(item.GetComponent<ProductItem>().Value)
					item.GetComponent<ProductItem>().Value = false;
					item.GetComponent<ProductItem> ().SetProtuct (goodList [index],index);
			},
			callback);
	}

	protected override void SetItemValue(Transform t)
	{
		base.SetItemValue(t);
		if (t.GetComponent<ProductItem> () != null && t.GetComponent<ProductItem> ().Value) {
			t.GetComponent<ProductItem> ().Value = false;
		}
	}



}
