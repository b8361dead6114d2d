namespace Contract
{
    // Which extreme an ExtremeValueTimeList keeps.
    public enum HighestLowest { High, Low };
}
