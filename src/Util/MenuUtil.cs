/*
 * Searches a menu tree depth first in pre-order: each item is tested before its children, and the
 * first match is returned, or null when nothing matches. ScanMenu walks the top-level Menus,
 * ScanMenuRecursive the Children below them.
 */
using System;
using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.Util;

public static class MenuUtil {
    public static MenuItem ScanMenu(Menu menu, Predicate<MenuItem> expression) {
        foreach (var item in menu.Menus) {
            if (expression(item)) return item;
            var res = ScanMenuRecursive(item, expression);
            if (res != null) return res;
        }
        return null;
    }


    static MenuItem ScanMenuRecursive(MenuItem menu, Predicate<MenuItem> expression) {
        foreach (var item in menu.Children) {
            if (expression(item)) return item;
            var res = ScanMenuRecursive(item, expression);
            if (res != null) return res;
        }
        return null;
    }
}
