/// <summary>
/// Per-resource starting numbers that Constants reads from the resources JSON.
/// </summary>
public class ResourceConstant
{
    public int BaseValue;
    public int Cost;
    public float CostMultiplier;
    public float Speed;

    public ResourceConstant() { }
}
