namespace ChestSlots
{
    // The chest slots panel (index -20 in StartMenuManager_CS); nothing opens it in this build.
    public class ChestPanel_CS : MainPanel_CS
    {
    }
}
