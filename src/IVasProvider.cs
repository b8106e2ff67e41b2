/// <summary>
/// A mobile operator's subscription service.
/// </summary>
public interface IVasProvider
{
    void StartRegisterToSub();
}
