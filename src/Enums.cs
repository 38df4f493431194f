/// <summary>
/// Declares gender, letter-grade and swipe-direction values; grades step by ten.
/// </summary>
public enum Gender
{
    F,
    M,
    NB
}

public enum Grade
{
    C = 20,
    CPLUS = 30,
    BMINUS = 40,
    B = 50,
    BPLUS = 60,
    AMINUS = 70,
    A = 80,
    APLUS = 90
}

public enum SwipeDirection
{
    LEFT,
    RIGHT
}
