namespace Zennefen.Base
{
    /// <summary>
    /// Levels reported by SystemTools.GetElevationType.
    /// </summary>
    public enum ElevationType
    {
        None    = 0,
        Error   = 1,
		Default = 2,
		Full	= 3,
		Limited = 4,
    }

    public enum PlatformType
    {
        x64 = 0,
        x86 = 1
    }
}
