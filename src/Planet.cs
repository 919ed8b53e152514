/// <summary>
/// Holds a planet's four resource values, five ability values and three disaster values; the
/// constructor sets every field to 1 rather than the default 0.
/// </summary>
public class Planet {
    public float food;
    public float population;
    public float money;
    public float pollution;

    public float farming;
    public float technique;
    public float safety;
    public float environment;
    public float protection;

    public float disasterFig;
    public float disasterPro;
    public float disasterScale;

    public Planet()
    {
        food = 1; population = 1; money = 1; pollution = 1;
        farming = 1; technique = 1; safety = 1; environment = 1; protection = 1;
        disasterFig = 1; disasterPro = 1; disasterScale = 1;
    }
}
