public enum FloatKeys
{
    DefaultFloat,
    Exp //exp of level of player
}
