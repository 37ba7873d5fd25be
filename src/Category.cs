/// <summary>
/// Plain enumerations for item categories, currency kinds and the kinds of dropped items.
/// </summary>
public enum Category{ Item, Weapon, FirstAidKit, Bullet, Head, Body, Legs, Foot, Quest, Market, Invisible, LootBox}
public enum MoneyType { Token, Gem }

public enum ItemDropType {
    Item, Bullet, Money, Gem
}
