/// <summary>
/// Pairs a property name with an error message, read-only from outside and compared by value.
/// </summary>
public class ValidationFailureResponse
{
    public ValidationFailureResponse(string propertyName, string errorMessage)
    {
        PropertyName = propertyName;
        ErrorMessage = errorMessage;
    }

    public string ErrorMessage { get; private set; }
    public string PropertyName { get; private set; }

    public override bool Equals(object obj)
    {
        var other = obj as ValidationFailureResponse;
        if (other == null)
            return false;

        return ErrorMessage == other.ErrorMessage && PropertyName == other.PropertyName;
    }

    public override int GetHashCode()
    {
        // TryGet turns a null string into hash 0, so null members don't throw and equal pairs
        // still hash equally.
        return
            ErrorMessage.TryGet(m => m.GetHashCode()) ^
            PropertyName.TryGet(n => n.GetHashCode());
    }
}
