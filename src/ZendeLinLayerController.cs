namespace ZendeLinLayerController
{
    /// <summary>
    /// The value of each model is its SPType, so SP12 is K2V0 and SP15 is K2V13.
    /// </summary>
    public enum DeviceType { K2V0 = 12, K2V13 = 15 }

    public enum LENS_TYPE { ST = 0 }

    /// <summary>
    /// The Language number whose texts need their own font.
    /// </summary>
    public enum LanguageFont { KOREANA = 5 }

    public enum DeviceSubAcCode { PCMD_ADV_MODE_DEBUG }

    /// <summary>
    /// The command byte of the 65-byte feature report. A set command sends its data from byte 5
    /// and the device keeps it; the get command of the same setting answers it from byte 5.
    /// </summary>
    public enum DeviceCommand : byte
    {
        GetFWVersion = 0x10,
        GetLaserStatus = 0x11,
        GetHDMI3 = 0x12,
        SetSource = 0x13,
        SetCMOSMode = 0x20,
        GetCMOSMode = 0x21,
        SetTouchorMouseMode = 0x22,
        GetTouchorMouseMode = 0x23,
        SetParameter = 0x24,
        GetParameter = 0x25,
        SaveParameter = 0x26,
        SetImageMode = 0x27,
        SetExposure = 0x28,
        AutoCalibration = 0x30,
        SetCalibration = 0x31,
        Get9Point = 0x32,
        SetRegionGain = 0x33
    }
}
