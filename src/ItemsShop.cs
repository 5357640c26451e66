using System;
using System.Collections.Generic;

// Catalogue of one shop: one product per value of an enum, keyed by localIDIndex = value + 1.
public class ItemsShop {

    public readonly List<GMProductInfo> products = new List<GMProductInfo>();

    public ItemsShop(Type enumType) {
        foreach (int value in Enum.GetValues(enumType)) {
            GMProductInfo pInfo = new GMProductInfo();
            pInfo.localIDIndex = value + 1;
            // Only the first item of each shop is owned from the start.
            pInfo.enabled = value == 0;
            products.Add(pInfo);
        }
    }

    public int getPInfoCount() {
        return products.Count;
    }

    public GMProductInfo getPInfo(int index) {
        return products[index];
    }

    public GMProductInfo getPInfoByID(int localIDIndex) {
        return products.Find(p => p.localIDIndex == localIDIndex);
    }

    public Dictionary<int, GMProductInfo> getEnumDict<T>() where T : Enum {
        Dictionary<int, GMProductInfo> result = new Dictionary<int, GMProductInfo>();
        foreach (T value in Enum.GetValues(typeof(T))) {
            GMProductInfo pInfo = getPInfoByID(Convert.ToInt32(value) + 1);
            if (pInfo != null) {
                result.Add(pInfo.localIDIndex, pInfo);
            }
        }
        return result;
    }
}
