/*
 * Persists the configuration hierarchy of an operation, one RepositorioPostgres subclass per
 * table. The chain runs configuration, application product, product section, controller and
 * controller section, and sensors hang off four of those levels. Parent links are plain integer
 * columns: a product row names its configuration, a section its product, a controller its product
 * section, and a controller section its controller. Tables with a single integer identity pass
 * only the table name. The four sensor repositories pass 2 and override Chave, because a sensor
 * row has no identity column and is identified by its owner together with a sensor event.
 */
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoConfiguracaoOperacao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoControlador;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoProdutoAplicacao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSecaoControlador;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSecaoProdutoAplicacao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSensorConfiguracaoOperacao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSensorControlador;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSensorProdutoAplicacao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSensorSecaoProdutoAplicacao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
using Solribex.Capacidade.Infraestrutura.Persistencia;

namespace Solribex.Capacidade.Infraestrutura.Repositorios
{
    internal sealed record LinhaConfiguracaoOperacao(int Identidade, int Operacao, string Nome);

    internal sealed record LinhaProdutoAplicacao(int Identidade, int ConfiguracaoOperacao, string Nome);

    /// <summary>
    /// Offsets and width are stored as double. Agregado casts the offsets to float, so a stored 0.1
    /// comes back as the nearest float, about 0.100000001. The width goes to its value object as a
    /// double.
    /// </summary>
    internal sealed record LinhaSecaoProdutoAplicacao(int Identidade, int ProdutoAplicacao, string Nome, double DeslocamentoX, double DeslocamentoY, double Largura);

    /// <summary>
    /// NumeroControlador is an int column. Agregado narrows it to short for the domain value, and
    /// Linha widens it back.
    /// </summary>
    internal sealed record LinhaControlador(int Identidade, int SecaoProdutoAplicacao, string Nome, int NumeroControlador);

    internal sealed record LinhaSecaoControlador(int Identidade, int Controlador, string Nome, double DeslocamentoX, double DeslocamentoY, double Largura);

    /// <summary>
    /// No identity column here: the pair ConfiguracaoOperacao plus EventoSensor forms the sensor's
    /// identity, which Chave returns as two values.
    /// </summary>
    internal sealed record LinhaSensorConfiguracaoOperacao(int ConfiguracaoOperacao, int EventoSensor, string Nome, int NumeroSensor);

    internal sealed record LinhaSensorProdutoAplicacao(int ProdutoAplicacao, int EventoSensor, string Nome, int NumeroSensor);

    internal sealed record LinhaSensorSecaoProdutoAplicacao(int SecaoProdutoAplicacao, int EventoSensor, string Nome, int NumeroSensor);

    internal sealed record LinhaSensorControlador(int Controlador, int EventoSensor, string Nome, int NumeroSensor);

    internal sealed class RepositorioConfiguracaoOperacaoPostgres(BancoDados banco)
        : RepositorioPostgres<ConfiguracaoOperacao, IdentidadeConfiguracaoOperacao, LinhaConfiguracaoOperacao>(banco, "configuracao_operacao"),
          RepositorioConfiguracaoOperacao
    {
        protected override LinhaConfiguracaoOperacao Linha(ConfiguracaoOperacao configuracao) =>
            new(configuracao.Identidade.Valor, configuracao.Operacao.Valor, configuracao.Nome.Valor);

        protected override ConfiguracaoOperacao Agregado(LinhaConfiguracaoOperacao linha) => new(new(linha.Identidade), new(linha.Operacao), new(linha.Nome));
    }

    internal sealed class RepositorioProdutoAplicacaoPostgres(BancoDados banco)
        : RepositorioPostgres<ProdutoAplicacao, IdentidadeProdutoAplicacao, LinhaProdutoAplicacao>(banco, "produto_aplicacao"), RepositorioProdutoAplicacao
    {
        protected override LinhaProdutoAplicacao Linha(ProdutoAplicacao produto) =>
            new(produto.Identidade.Valor, produto.ConfiguracaoOperacao.Valor, produto.Nome.Valor);

        protected override ProdutoAplicacao Agregado(LinhaProdutoAplicacao linha) =>
            new(new(linha.Identidade), new(linha.ConfiguracaoOperacao), new(linha.Nome));
    }

    internal sealed class RepositorioSecaoProdutoAplicacaoPostgres(BancoDados banco)
        : RepositorioPostgres<SecaoProdutoAplicacao, IdentidadeSecaoProdutoAplicacao, LinhaSecaoProdutoAplicacao>(banco, "secao_produto_aplicacao"),
          RepositorioSecaoProdutoAplicacao
    {
        /// <summary>
        /// The offsets come from the aggregate as plain numbers and are widened to double. Only the
        /// width comes from a value object, read through its Value property.
        /// </summary>
        protected override LinhaSecaoProdutoAplicacao Linha(SecaoProdutoAplicacao secao) => new(secao.Identidade.Valor, secao.ProdutoAplicacao.Valor,
            secao.Nome.Valor, secao.DeslocamentoX, secao.DeslocamentoY, secao.Largura.Value);

        /// <summary>
        /// Example: a row (7, 3, "A", 1.5, -0.25, 2.0) becomes a section with identity 7, product
        /// 3, name "A", offsets 1.5f and -0.25f (both exact in float) and width 2.0.
        /// </summary>
        protected override SecaoProdutoAplicacao Agregado(LinhaSecaoProdutoAplicacao linha) => new(new(linha.Identidade), new(linha.ProdutoAplicacao),
            new(linha.Nome), (float)linha.DeslocamentoX, (float)linha.DeslocamentoY, new(linha.Largura));
    }

    internal sealed class RepositorioControladorPostgres(BancoDados banco)
        : RepositorioPostgres<Controlador, IdentidadeControlador, LinhaControlador>(banco, "controlador"), RepositorioControlador
    {
        protected override LinhaControlador Linha(Controlador controlador) => new(controlador.Identidade.Valor, controlador.SecaoProdutoAplicacao.Valor,
            controlador.Nome.Valor, controlador.NumeroControlador.Valor);

        /// <summary>
        /// In an unchecked context the short cast keeps only the low 16 bits, so a stored 70000
        /// would come back as 4464.
        /// </summary>
        protected override Controlador Agregado(LinhaControlador linha) =>
            new(new(linha.Identidade), new(linha.SecaoProdutoAplicacao), new(linha.Nome), new((short)linha.NumeroControlador));
    }

    internal sealed class RepositorioSecaoControladorPostgres(BancoDados banco)
        : RepositorioPostgres<SecaoControlador, IdentidadeSecaoControlador, LinhaSecaoControlador>(banco, "secao_controlador"), RepositorioSecaoControlador
    {
        protected override LinhaSecaoControlador Linha(SecaoControlador secao) => new(secao.Identidade.Valor, secao.Controlador.Valor,
            secao.Nome.Valor, secao.DeslocamentoX, secao.DeslocamentoY, secao.Largura.Value);

        /// <summary>
        /// Same narrowing as for product sections: the offsets are cast to float and the width
        /// stays a double.
        /// </summary>
        protected override SecaoControlador Agregado(LinhaSecaoControlador linha) => new(new(linha.Identidade), new(linha.Controlador),
            new(linha.Nome), (float)linha.DeslocamentoX, (float)linha.DeslocamentoY, new(linha.Largura));
    }

    /// <summary>
    /// The 2 passed to the base matches the two values Chave returns.
    /// </summary>
    internal sealed class RepositorioSensorConfiguracaoOperacaoPostgres(BancoDados banco)
        : RepositorioPostgres<SensorConfiguracaoOperacao, IdentidadeSensorConfiguracaoOperacao, LinhaSensorConfiguracaoOperacao>(
            banco, "sensor_configuracao_operacao", 2), RepositorioSensorConfiguracaoOperacao
    {
        /// <summary>
        /// The row's first two fields come from the composite identity, in the same order Chave
        /// uses, followed by the name and the sensor number.
        /// </summary>
        protected override LinhaSensorConfiguracaoOperacao Linha(SensorConfiguracaoOperacao sensor) => new(sensor.Identidade.ConfiguracaoOperacao.Valor,
            sensor.Identidade.EventoSensor.Valor, sensor.Nome.Valor, sensor.NumeroSensor.Valor);

        /// <summary>
        /// The outer new builds the composite identity from the two inner ones. The sensor number
        /// goes into its value object without the narrowing applied to the controller number.
        /// </summary>
        protected override SensorConfiguracaoOperacao Agregado(LinhaSensorConfiguracaoOperacao linha) =>
            new(new(new(linha.ConfiguracaoOperacao), new(linha.EventoSensor)), new(linha.Nome), new(linha.NumeroSensor));

        /// <summary>
        /// Order matters: the configuration value comes first, then the sensor event. For example,
        /// configuration 4 with event 9 gives [4, 9], and each int is boxed into the object array.
        /// </summary>
        protected override object[] Chave(IdentidadeSensorConfiguracaoOperacao identidade) => [identidade.ConfiguracaoOperacao.Valor, identidade.EventoSensor.Valor];
    }

    internal sealed class RepositorioSensorProdutoAplicacaoPostgres(BancoDados banco)
        : RepositorioPostgres<SensorProdutoAplicacao, IdentidadeSensorProdutoAplicacao, LinhaSensorProdutoAplicacao>(banco, "sensor_produto_aplicacao", 2),
          RepositorioSensorProdutoAplicacao
    {
        protected override LinhaSensorProdutoAplicacao Linha(SensorProdutoAplicacao sensor) => new(sensor.Identidade.ProdutoAplicacao.Valor,
            sensor.Identidade.EventoSensor.Valor, sensor.Nome.Valor, sensor.NumeroSensor.Valor);

        protected override SensorProdutoAplicacao Agregado(LinhaSensorProdutoAplicacao linha) =>
            new(new(new(linha.ProdutoAplicacao), new(linha.EventoSensor)), new(linha.Nome), new(linha.NumeroSensor));

        /// <summary>
        /// The key order is product, then sensor event, matching the row's first two fields.
        /// </summary>
        protected override object[] Chave(IdentidadeSensorProdutoAplicacao identidade) => [identidade.ProdutoAplicacao.Valor, identidade.EventoSensor.Valor];
    }

    internal sealed class RepositorioSensorSecaoProdutoAplicacaoPostgres(BancoDados banco)
        : RepositorioPostgres<SensorSecaoProdutoAplicacao, IdentidadeSensorSecaoProdutoAplicacao, LinhaSensorSecaoProdutoAplicacao>(
            banco, "sensor_secao_produto_aplicacao", 2), RepositorioSensorSecaoProdutoAplicacao
    {
        protected override LinhaSensorSecaoProdutoAplicacao Linha(SensorSecaoProdutoAplicacao sensor) => new(sensor.Identidade.SecaoProdutoAplicacao.Valor,
            sensor.Identidade.EventoSensor.Valor, sensor.Nome.Valor, sensor.NumeroSensor.Valor);

        protected override SensorSecaoProdutoAplicacao Agregado(LinhaSensorSecaoProdutoAplicacao linha) =>
            new(new(new(linha.SecaoProdutoAplicacao), new(linha.EventoSensor)), new(linha.Nome), new(linha.NumeroSensor));

        /// <summary>
        /// Section value first, sensor event second, as in the row.
        /// </summary>
        protected override object[] Chave(IdentidadeSensorSecaoProdutoAplicacao identidade) => [identidade.SecaoProdutoAplicacao.Valor, identidade.EventoSensor.Valor];
    }

    internal sealed class RepositorioSensorControladorPostgres(BancoDados banco)
        : RepositorioPostgres<SensorControlador, IdentidadeSensorControlador, LinhaSensorControlador>(banco, "sensor_controlador", 2),
          RepositorioSensorControlador
    {
        protected override LinhaSensorControlador Linha(SensorControlador sensor) => new(sensor.Identidade.Controlador.Valor,
            sensor.Identidade.EventoSensor.Valor, sensor.Nome.Valor, sensor.NumeroSensor.Valor);

        protected override SensorControlador Agregado(LinhaSensorControlador linha) =>
            new(new(new(linha.Controlador), new(linha.EventoSensor)), new(linha.Nome), new(linha.NumeroSensor));

        /// <summary>
        /// Controller value first, then sensor event. For example, controller 12 with event 5 gives
        /// [12, 5].
        /// </summary>
        protected override object[] Chave(IdentidadeSensorControlador identidade) => [identidade.Controlador.Valor, identidade.EventoSensor.Valor];
    }
}
