/// <summary>
/// Seven named states for a rate-us message, with no explicit values.
/// </summary>
public enum RateUsMessageState 
{ 
    OK, 
    YES, 
    NO, 
    RATED, 
    REMIND, 
    DECLINED, 
    CLOSED }
