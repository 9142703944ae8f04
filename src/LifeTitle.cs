/// <summary>
/// Plain value pairing a title string with a glory amount.
/// </summary>
public struct LifeTitle {
    public string title;
    public int glory;

    public LifeTitle(string title, int glory) {
        this.title = title;
        this.glory = glory;
    }
}
