namespace Garvibex
{
    /// <summary>
    /// Transporter ids (the transporter table's rows). An In and the Out with the same suffix form
    /// a pair; None is the id of a cell without a transporter.
    /// </summary>
    public enum TransporterType
    {
        None = 240000,
        In_0 = 240001,
        In_1,
        In_2,
        In_3,
        In_4,
        In_5,
        In_6,
        In_7,
        In_8,
        Out_0 = 240011,
        Out_1,
        Out_2,
        Out_3,
        Out_4,
        Out_5,
        Out_6,
        Out_7,
        Out_8,
    }
}
