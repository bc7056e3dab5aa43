/// <summary>
/// 好评方式：none 和 m4399 不弹好评界面，store 跳转商店评论页
/// </summary>
public enum CommentType
{
    none,
    m4399,
    store
}
