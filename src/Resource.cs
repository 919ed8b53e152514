/// <summary>
/// Holds money, population, food and pollution amounts, which setValue overwrites together in one
/// call.
/// </summary>
public class Resource {
    public float money;
    public float population;
    public float food;
    public float pollution;

    public void setValue(float money, float population, float food, float pollution)
    {
        this.money = money;
        this.population = population;
        this.food = food;
        this.pollution = pollution;
    }
}
