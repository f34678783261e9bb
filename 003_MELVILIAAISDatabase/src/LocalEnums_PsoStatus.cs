using System.ComponentModel;

namespace MELVILIA.AIS.Database
{
    /// <summary>
    /// These codes are stored values, so they must not be renumbered.
    /// </summary>
    public enum RequestStatus
    {
        _10_ОжидаетОтправки = 10,
        _20_ВзятВРаботу = 20,
        _30_ПриостановленСлужбой = 30,
        _40_ПриостановленПользователем = 40,
        _50_ЗапросНаПриостановку = 50
    }

    //  Коды состояний ПСО, которые назначает служба (Сервис).
    public enum PsoStatusKind
    {
        [Description("ПСОСоздана")]
        _000_ПСОСоздана = 0,                      // Если состояния "ПСОСоздана" еще нет в webs.Pso_status.
        [Description("ИдетФормXmlДляПСО")]
        _001_ИдетФормXmlДляПСО = 1,                      // Если состояния "ИдетФормXmlДляПСО" еще нет в webs.Pso_status.
        [Description("СформXmlДляПСО")]
        _010_СформXmlДляПСО = 10,                     // Вызывается automatically после успешного создания ПСО и соответств. инф-ции в DB.
        [Description("XmlДляПСОПодпЭЦП")]
        _020_XmlДляПСОПодпЭЦП = 20,                     // Произошла выгрузка документов и подпись всех формуляров.
        [Description("СформЗаявкаНаОтпрПСО")]
        _100_ЗаявленаОтправка = 100,                    // !! THIS STATUS IS SENT TO SOLTETIA.
        [Description("ИдетАвтОтпрПакетов")]
        _110_ИдетАвтОтпрПакетов = 110,                    // !! THIS STATUS IS SENT TO SOLTETIA.
        [Description("АвтОтпрПриостСлужбой")]
        _120_АвтОтпрПриостСлужбой = 120,                    // !! THIS STATUS IS SENT TO SOLTETIA.
        [Description("СформЗаявкаНаПриостАвтОтпр")]
        _130_СформЗаявкаНаПриостАвтОтпр = 130,
        [Description("АвтОтпрПриостПольз")]
        _131_АвтОтпрПриостПольз = 131,                    // !! THIS STATUS IS SENT TO SOLTETIA.
        [Description("СформЗаявкаНаПродолжАвтОтпр")]
        _140_СформЗаявкаНаПродолжАвтОтпр = 140,
        [Description("АвтОтпрПродолжПольз")]
        _141_АвтОтпрПродолжПольз = 141,                    // !! THIS STATUS IS SENT TO SOLTETIA.
        [Description("СформЗаявкаНаПрерывАвтОтпр")]
        _150_СформЗаявкаНаПрерывАвтОтпр = 150,
        [Description("АвтОтпрПрервПольз")]
        _151_АвтОтпрПрервПольз = 151,                    // !! THIS STATUS IS SENT TO SOLTETIA.
        [Description("АвтОтпрУспешЗавершСлужбой")]
        _160_АвтОтпрУспешЗавершСлужбой = 160,                    // !! THIS STATUS IS SENT TO SOLTETIA.
        [Description("СформЗаявкаНаПроверСтатусаПСО")]
        _190_СформЗаявкаНаПроверСтатусаПСО = 190,           // Выполняется при выборе пользователем команды меню "Проверить статус ПСО".
        //  Набор кодов статуса ПСО, назначаемых при регулярной проверке статуса PSO на стороне AIS.
        [Description("СтатусПСОвАИССформирована")]
        _200_СтатусПСОвАИССформирована = 200,               // !! THIS STATUS IS SENT TO SOLTETIA.
        [Description("СтатусПСОвАИСОтклонена")]
        _210_СтатусПСОвАИСОтклонена = 210,               // !! THIS STATUS IS SENT TO SOLTETIA.
        [Description("СтатусПСОвАИСПринята")]
        _220_СтатусПСОвАИСПринята = 220                // !! THIS STATUS IS SENT TO SOLTETIA.
    }

    /// <summary>
    /// Тип процесса, запущенного в ИПО.
    /// Используется в MELVILIA.PSO. Если null, значит это ВНУТРЕННЯЯ_ОПИСЬ.
    /// </summary>
    public enum SentProgressStatusKind
    {
        Stopped = 0,
        Started = 1,
        PauseByServise = 2,
        PauseByUser = 3,
        CompleteByService = 4
    }

    // Описывает изменение защищенности записей Выгрузки.
    public enum SetProtectedKind
    {
        ПередОтправкой = 0,   // Защита устанавливается перед ОТПРАВКОЙ ПАКЕТА в Электр.представительство.
        ОтправкаПрервана = 1,
        ОписьОтклонена = 2,
    }
}
