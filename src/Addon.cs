/*
 * Holds one purchasable car add-on: its type, currency, price, data value and XP; the constructor
 * always starts Status at _Default.
 */
using UnityEngine;

[System.Serializable]
public struct Addon
{
    public CarPropery Type;
    public GameCurrency Currency;
    public int Price;
    public int Data;
    public PartStatus Status;
    public int XP;

    public Addon(CarPropery _type, GameCurrency _currency, int _price, int _data, int _xp)
    {
        Type = _type;
        Currency = _currency;
        Price = _price;
        Status = PartStatus._Default;
        Data = _data;
        XP = _xp;
    }
}
