/// <summary>
/// A subscriber of the UIManager, told when all menus are locked (LockAllMenu) and unlocked again (UnlockAllMenu).
/// </summary>
public interface IMenuLockSubscriber : ISubscriber
{
    void MenuLockRefreshed(bool isLocked);
}
