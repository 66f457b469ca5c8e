// Types that only fields of IpptGui name; nothing uses them, so they are declared empty.
public class QuickDialUI
{
}

public class LoggingUI
{
}

public class VolController
{
}

public class CLinekeySerializer
{
}

public struct CNavState
{
}

public struct CDtmState
{
}

public struct HMENU__
{
}

public struct HINSTANCE__
{
}
