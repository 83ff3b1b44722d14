public enum SymbolType { Error }
