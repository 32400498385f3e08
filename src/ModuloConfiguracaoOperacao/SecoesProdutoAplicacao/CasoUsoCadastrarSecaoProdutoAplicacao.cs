/*
 * Registers a new application product section under an existing application product. The request
 * fields are first converted into domain values held in Atributos. Two checks then run in order:
 * the section name must be unused, and the parent product must exist. Only after both pass is a
 * fresh identity requested from the repository. The private Handle overload then builds the
 * aggregate, adds it inside a unit of work and reports a registered event read back from the new
 * aggregate. Each rejected request returns a single event and writes nothing.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SecoesProdutoAplicacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.SecoesProdutoAplicacao.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloConfiguracaoOperacao.ProdutosAplicacao.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoProdutoAplicacao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloConfiguracaoOperacao.AgregadoSecaoProdutoAplicacao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloConfiguracaoOperacao;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Utilities;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloConfiguracaoOperacao.SecoesProdutoAplicacao
{
    internal sealed class CasoUsoCadastrarSecaoProdutoAplicacao :
        CommandHandler<CadastrarSecaoProdutoAplicacao>
    {
        private readonly RepositorioSecaoProdutoAplicacao repositorioSecaoProdutoAplicacao;
        private readonly RepositorioProdutoAplicacao repositorioProdutoAplicacao;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarSecaoProdutoAplicacao(
            RepositorioSecaoProdutoAplicacao repositorioSecaoProdutoAplicacao,
            RepositorioProdutoAplicacao repositorioProdutoAplicacao,
            UnitOfWorkFactory unitOfWorkFactory
            )
        {
            this.repositorioSecaoProdutoAplicacao = repositorioSecaoProdutoAplicacao;
            this.repositorioProdutoAplicacao = repositorioProdutoAplicacao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(
            CadastrarSecaoProdutoAplicacao request,
            CancellationToken cancellationToken
            )
        {
            // Conversion happens once, before any repository call, so the same NomeEntidade and
            // Metre values reach both the name check and the aggregate constructor.
            var atributos = new Atributos(request.Nome, request.DeslocamentoX, request.DeslocamentoY, request.Largura);

            // PreValidacao returns null when the name is free and an event list otherwise. Only a
            // null result lets the flow continue.
            var erros = await PreValidacao(
                atributos,
                cancellationToken
                ).NoSync();

            if (erros is not null)
                return erros;

            var identidadeProdutoAplicacao = new IdentidadeProdutoAplicacao(request.IdentidadeProdutoAplicacao);
            // This check runs after the name check. A request with both a duplicate name and an
            // unknown product therefore gets only the duplicate-name event.
            var identidadeProdutoAplicacaoFoiEncontrada = await repositorioProdutoAplicacao
                .Existe(identidadeProdutoAplicacao, cancellationToken)
                .NoSync();

            if (!identidadeProdutoAplicacaoFoiEncontrada)
                return Resultado.Evento(new ProdutoAplicacaoNaoEncontrado(request.IdentidadeProdutoAplicacao));

            // The identity is created only after every check has passed, so rejected requests
            // never call CriarNovaIdentidade.
            var identidade = await repositorioSecaoProdutoAplicacao
                .CriarNovaIdentidade(cancellationToken)
                .NoSync();

            return await Handle(
                identidade,
                request,
                atributos,
                cancellationToken
                ).NoSync();
        }

        /// <summary>
        /// A nullable result where null means "no error". Only the name is passed to NomeExiste, so
        /// the parent product plays no part in deciding whether the name is taken.
        /// </summary>
        private async Task<IEnumerable<EventMessage>?>
            PreValidacao(
                Atributos atributos,
                CancellationToken cancellationToken
                )
        {
            var nomeFoiEncontrado = await repositorioSecaoProdutoAplicacao
                .NomeExiste(atributos.Nome, cancellationToken)
                .NoSync();

            if (nomeFoiEncontrado)
                return Resultado.Evento(new NomeSecaoProdutoAplicacaoJaExiste(atributos.Nome.Valor));

            return null;
        }

        /// <summary>
        /// This overload of Handle is told apart by its extra identity and Atributos parameters. It
        /// assumes the public Handle has already validated the request and performs no checks of
        /// its own.
        /// </summary>
        private async Task<IEnumerable<EventMessage>>
            Handle(
                IdentidadeSecaoProdutoAplicacao identidade,
                CadastrarSecaoProdutoAplicacao request,
                Atributos atributos,
                CancellationToken cancellationToken
                )
        {
            var secaoProdutoAplicacao = new SecaoProdutoAplicacao(
                identidade,
                new IdentidadeProdutoAplicacao(request.IdentidadeProdutoAplicacao),
                atributos.Nome,
                atributos.DeslocamentoX,
                atributos.DeslocamentoY,
                atributos.Largura
                );

            // Begin must precede Adicionar because the add uses the unit's Context. If Adicionar
            // throws, Commit is skipped and the using block still disposes the unit.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioSecaoProdutoAplicacao.Adicionar(secaoProdutoAplicacao, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The values are read back from the constructed aggregate, so the event reflects
            // whatever the SecaoProdutoAplicacao constructor stored. Largura is sent as its
            // numeric Value.
            return Resultado.Evento(new SecaoProdutoAplicacaoCadastrada(
                    secaoProdutoAplicacao.Identidade.Valor,
                    secaoProdutoAplicacao.ProdutoAplicacao.Valor,
                    secaoProdutoAplicacao.Nome.Valor,
                    secaoProdutoAplicacao.DeslocamentoX,
                    secaoProdutoAplicacao.DeslocamentoY,
                    secaoProdutoAplicacao.Largura.Value
                    ));
        }

        /// <summary>
        /// An immutable bundle of the creation fields. Name and width are wrapped in NomeEntidade
        /// and Metre, while the offsets stay plain floats.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly NomeEntidade Nome;
            public readonly float DeslocamentoX;
            public readonly float DeslocamentoY;
            public readonly Metre Largura;

            public Atributos(
                string nome,
                float deslocamentoX,
                float deslocamentoY,
                float largura
                )
            {
                Nome = new NomeEntidade(nome);
                DeslocamentoX = deslocamentoX;
                DeslocamentoY = deslocamentoY;
                Largura = new Metre(largura);
            }
        }
    }
}
