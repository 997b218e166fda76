/*
 * Gives typed properties for the Parse user class; each accessor reads or writes through the base
 * object by its own property name, which the attribute maps to the stored field.
 */
using Parse;

/// <summary>
/// The Parse user record; fields absent on a fresh user read as their defaults, strings as empty.
/// </summary>
[ParseClassName("_User")]
public class SplitUserObject : ParseObject
{
    [ParseFieldName("score")]
    public float score
    {
        get { return GetProperty<float>(); }
        set { SetProperty(value); }
    }

    [ParseFieldName("stars")]
    public int stars
    {
        get { return GetProperty<int>(); }
        set { SetProperty(value); }
    }

    [ParseFieldName("currentCharacter")]
    public string currentCharacter
    {
        get { return GetProperty<string>(); }
        set { SetProperty(value); }
    }

    [ParseFieldName("openCharacters")]
    public string openCharacters
    {
        // Only this string falls back to empty when unset, so callers can split or search it
        // without a null check.
        get { return GetProperty<string>() ?? string.Empty; }
        set { SetProperty(value); }
    }

    [ParseFieldName("facebookID")]
    public string facebookID
    {
        get { return GetProperty<string>(); }
        set { SetProperty(value); }
    }

    [ParseFieldName("firstName")]
    public string firstName
    {
        get { return GetProperty<string>(); }
        set { SetProperty(value); }
    }

    /// <summary>
    /// There is no setter: the relation comes from the base object and is changed through its own
    /// add and remove calls.
    /// </summary>
    [ParseFieldName("friends")]
    public ParseRelation<SplitUserObject> friends
    {
        get { return GetRelationProperty<SplitUserObject>(); }
    }
}
