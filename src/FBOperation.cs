public enum FBOperation {
    InitSDK,
    Connect,
    Post
}
