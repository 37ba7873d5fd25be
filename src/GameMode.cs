/// <summary>
/// Enumerates game modes; None comes first and so is the default value.
/// </summary>
public enum GameMode {None, FailureIsNotAnOption, AtDeath, NoMedicine, Tired, NoArrow, Hard, NoTimeToExplain, LootBox, Minefields, BlowIt }
