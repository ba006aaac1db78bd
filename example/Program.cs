// placeholder: replaced by the example's start
public static class Program { public static void Main() { } }
