namespace Example { static class Program { static void Main() { } } }
