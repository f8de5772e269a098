
/// <summary>
/// What a local save is written for. Every type writes the same files; the type tells the log
/// which moment asked for it.
/// </summary>
public abstract class SaveDataBaseClass
{
	public enum eSaveType
	{
		eAuto = 0,		// 終了・中断時など自動のセーブ
		eEveryClick,	// 操作ごとのセーブ
	}
}
