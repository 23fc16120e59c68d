namespace AlbeLix.Enums {
    public enum LicenseTypeEnum {
        Lite,
        Free,
        Premium
    }
}
