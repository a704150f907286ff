/// <summary>
/// Data that the scenes hand on to each other.
/// </summary>
public class Exchange {
	//声音资源包的解密钥匙
	public static string all2ToB;
	//背景音乐开关
	public static bool isBGSound = true;
	//音效开关
	public static bool isEffect = true;
	//要画的图
	public static int itemNum;
	public static int mapNum;
}
