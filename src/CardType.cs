public enum CardType
{
    Unit,
    Building,
    Spell,
    // The crew screens call unit cards troops; both names are one type.
    Troop = Unit
}
