/// <summary>
/// One map cell: egg chooses what a finished dig spawns, and dug blocks a second dig.
/// </summary>
public class Cell
{
    public bool egg;
    public bool dug;
}
