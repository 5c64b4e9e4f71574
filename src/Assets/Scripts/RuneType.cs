// Порядок как в футарке: индекс руны = индекс её спрайта в BookPageManager.runeSprites
public enum RuneType
{
    Fehu,
    Uruz,
    Thurisaz,
    Ansuz,
    Raidho,
    Kenaz
}
