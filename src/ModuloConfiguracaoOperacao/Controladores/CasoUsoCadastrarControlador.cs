/*
 * Registers a new controller under an existing product-application section. The raw name and
 * number are wrapped once into Atributos, then checked in order: name uniqueness through
 * PreValidacao, then existence of the section. The first failure returns its event and stops the
 * command. Only when both checks pass is a fresh identity requested from the repository. The
 * private Handle overload then builds the aggregate, adds it inside a unit of work, and reports
 * the registration with values read from the new aggregate.
 */
namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.Controladores
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.Controladores;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.Controladores.Eventos;
    using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SecoesProdutoAplicacao.Eventos;
    using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoControlador;
    using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSecaoProdutoAplicacao;
    using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoSensor;
    using Solribex.Capacidade.Dominio.Estrutura.Modelo;
    using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
    using Solribex.Domain.Application;
    using Solribex.Domain.Application.Messaging;
    using Solribex.Dominio.Aplicacao;
    using Solribex.Dominio.Modelo;

    internal sealed class CasoUsoCadastrarControlador : CommandHandler<CadastrarControlador>
    {
        private readonly RepositorioControlador repositorioControlador;
        private readonly RepositorioSecaoProdutoAplicacao repositorioSecaoProdutoAplicacao;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarControlador
        (
            RepositorioControlador repositorioControlador,
            RepositorioSecaoProdutoAplicacao repositorioSecaoProdutoAplicacao,
            RepositorioEventoSensor repositorioEventoSensor,
            UnitOfWorkFactory unitOfWorkFactory
        )
        {
            this.repositorioControlador = repositorioControlador;
            this.repositorioSecaoProdutoAplicacao = repositorioSecaoProdutoAplicacao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarControlador request, CancellationToken cancellationToken)
        {
            // Both value objects are created once and reused by the name check and by the new
            // aggregate, so the name that was checked is exactly the one stored.
            var atributos = new Atributos(request.Nome, request.NumeroControlador);
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            // A null result from PreValidacao means no errors. Any non-null sequence, even an
            // empty one, would end the command here.
            if (erros != null) return erros;
            var identidadeSecaoProdutoAplicacao = new IdentidadeSecaoProdutoAplicacao(request.IdentidadeSecaoProdutoAplicacao);
            // The section is only tested for existence, not loaded, because the controller keeps
            // just its identity.
            var secaoProdutoAplicacaoFoiEncontrada = await repositorioSecaoProdutoAplicacao.Existe(identidadeSecaoProdutoAplicacao, cancellationToken).NoSync();
            if (!secaoProdutoAplicacaoFoiEncontrada) return Resultado.Evento(new SecaoProdutoAplicacaoNaoEncontrada(request.IdentidadeSecaoProdutoAplicacao));
            // The identity is requested only after both checks pass, so rejected commands never
            // call CriarNovaIdentidade.
            var identidade = await repositorioControlador.CriarNovaIdentidade(cancellationToken).NoSync();
            return await Handle(identidade, request, atributos, cancellationToken).NoSync();
        }

        /// <summary>
        /// Yields a single name-taken event when another controller already uses the name, or null
        /// when the check passes. The public Handle tests for that null.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            var nomeFoiEncontrado = await repositorioControlador.NomeExiste(atributos.Nome, cancellationToken).NoSync();
            if (nomeFoiEncontrado) return Resultado.Evento(new NomeControladorJaExiste(atributos.Nome.Valor));
            return null;
        }

        /// <summary>
        /// Receives the already validated identity and attributes. The section identity is rebuilt
        /// from the request rather than passed in from the public Handle.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeControlador identidade, CadastrarControlador request, Atributos atributos, CancellationToken cancellationToken)
        {
            var controlador = new Controlador(identidade, new IdentidadeSecaoProdutoAplicacao(request.IdentidadeSecaoProdutoAplicacao), atributos.Nome, atributos.NumeroControlador);
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                // Adicionar is used here, where the other handlers call Salvar, because the
                // aggregate is new rather than restored.
                await repositorioControlador.Adicionar(controlador, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }
            // Every field of the event is read from the aggregate after it is added, unlike the
            // rename handlers, which echo the request.
            return Resultado.Evento(new ControladorCadastrado(controlador.Identidade.Valor, controlador.SecaoProdutoAplicacao.Valor, controlador.Nome.Valor, controlador.NumeroControlador.Valor));
        }

        /// <summary>
        /// Immutable pair of the wrapped name and number, passed by value between the public
        /// Handle, PreValidacao and the private Handle.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly NomeEntidade Nome;
            public readonly NumeroControladorConfiguracao NumeroControlador;

            public Atributos(string nome, short numeroControlador)
            {
                Nome = new NomeEntidade(nome);
                NumeroControlador = new NumeroControladorConfiguracao(numeroControlador);
            }
        }
    }
}
