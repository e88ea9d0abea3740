/// <summary>
/// Names three kinds of slot: fuel, cooking and result.
/// </summary>
public enum SlotType
{
    FuelSlots, CookingSlots, ResultSlots
}
