namespace DjNameGenerator.Model {
    /// <summary>
    /// Member names are stored by value in favourites, so reordering or inserting members changes
    /// saved fonts.
    /// </summary>
    public enum Font {
        abnes,
        AIRBORNE_GP,
        alexisv3,
        ASTERA_v2,
        critical_mass_ldr,
        Dark_Future_Italic,
        DIMITRI,
        elasis_rg,
        Enixe,
        Equalize,
        ethnocentric_rg,
        Even_Stevens,
        Expanse,
        Freedom_10eM,
        Granite_Bgvl,
        Hard_Sports,
        Inversionz,
        KrunchBold_OKn6,
        KrunchBoldItalic_Zzw3,
        Minbus_A352,
        MoonhouseIy_E5M,
        Neon_Future,
        Nero,
        NEW_DROP_ERA,
        Oleto_DEMO,
        Positive_System,
        Potra,
        RoadTest,
        seadog2015,
        SLANT,
        SoundWave_GOK7a,
        SoundWaveItalic_z8931,
        Stereofunk,
        stoNe,
        techno_hideo,
        telemarines1,
        TESLA,
        TrenchThin_aZ1J,
        Vermin_Vibes,
        VIPESI,
        zeroprime
    }
}
