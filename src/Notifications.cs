/// <summary>
/// Notification names used as keys in NotificationCenter. A poster and its subscribers must use the
/// same constant, because lookup compares whole strings; two constants with the same text would
/// share one callback list.
/// </summary>
public class Notifications
{
    public const string Inventory_Closed = "Закрыли инвентарь";
    public const string Mobs_Die = "Моб умер";
    public const string Item_Drop = "Подобрали предмет";
    public const string Player_Enter_To_Point = "Игрок вошёл в нужную точку";
    public const string MyQuest_Select = "Стартовал очередной MyQuest";
    public const string Quest_End = "Закончился квест";
    public const string Test = "test";
    public const string Player_Die = "Игрок умер";
    public const string Player_isLive = "Игрок ожил";
    public const string On_Click_Dialog = "Нажали кнопку на диалоге";
    public const string Survivor_Found = "Нашли выжившего";
    public const string Off_Sound = "Выключаем музыку";
    public const string Choice_Modifier = "Выбрали модификатор";
}
