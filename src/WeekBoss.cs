// The boss-rush boss of a week and the name it is shown with.
public class WeekBoss
{
    public BossController_CS boss;
    public string name;
}
