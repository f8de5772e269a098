/// <summary>
/// タイトル画面の確認ウィンドウ。TitleMainManager はシーンの参照として持つだけで、確認には共通の
/// ConfirmWindow を使う。
/// </summary>
public class TitleConfirmWindow : CommonWindowController
{
}
