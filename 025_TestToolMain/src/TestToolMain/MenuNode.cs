namespace TestToolMain
{
    public delegate void MenuHandler(MenuNode node);
}
