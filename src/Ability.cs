/// <summary>
/// Holds seven float ratings, cityLevel through shield, each starting at the float default of 0;
/// setValue overwrites all seven in one call, in parameter order.
/// </summary>
public class Ability {
    public float cityLevel;
    public float farming;
    public float technique;
    public float environment;
    public float safety;
    public float protection;
    public float shield;

    public void setValue(float cityLevel, float farming, float technique, float environment, float safety, float protection, float shield)
    {
        this.cityLevel = cityLevel;
        this.farming = farming;
        this.technique = technique;
        this.environment = environment;
        this.safety = safety;
        this.protection = protection;
        this.shield = shield;
    }
}
