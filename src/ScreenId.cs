public enum ScreenId {
    Level
}
